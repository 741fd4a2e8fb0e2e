/// <summary>
/// Icon of the single support: a tip on a slanted top beam, a column and a foot.
/// </summary>
internal sealed class SingleSupportGenerator : CanvasBase
{
    protected override void OnDraw()
    {
        DrawDot(new SkiaSharp.SKPoint(0.3f, 0.1f), 0.15f, ForegroundColor(), false);
        DrawLine(0.3f, 0.1f, 0.5f, 0.35f, ForegroundColor(), 1.5f);
        DrawLine(0.5f, 0.35f, 0.5f, 0.85f, ForegroundColor(), 3f);
        DrawRectangle(0.35f, 0.85f, 0.3f, 0.1f, HighlightColor(), false, 1f);
    }
}

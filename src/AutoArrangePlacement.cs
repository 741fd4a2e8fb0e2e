using SkiaSharp;

/// <summary>
/// Icon of the "auto-place imported parts" option: the plate with a few parts laid out side by side.
/// </summary>
internal sealed class AutoArrangePlacement : CanvasBase
{
    protected override void OnDraw()
    {
        DrawRectangle(0f, 0f, 0.9f, 0.9f, ForegroundColor(), true, 1f);
        DrawDot(new SKPoint(0.2f, 0.2f), 0.2f, SKColors.Red, false);
        DrawDot(new SKPoint(0.45f, 0.2f), 0.2f, SKColors.Red, false);
        DrawDot(new SKPoint(0.7f, 0.2f), 0.2f, SKColors.Red, false);
        DrawDot(new SKPoint(0.2f, 0.45f), 0.2f, SKColors.Red, false);
    }
}

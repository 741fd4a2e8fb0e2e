/// <summary>
/// Icon of "selected supports" (array placement with the support type chosen in the profile): a
/// support column with a tick.
/// </summary>
internal sealed class SelectedSupportGenerator : CanvasBase
{
    protected override void OnDraw()
    {
        DrawLine(0.35f, 0.1f, 0.35f, 0.9f, ForegroundColor(), 3f);
        DrawLine(0.15f, 0.95f, 0.55f, 0.95f, HighlightColor(), 2f);
        DrawCheckMark(0.2f, 0f);
    }
}

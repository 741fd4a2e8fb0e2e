/// <summary>
/// Draws two rectangles in relative units, the accent-filled one first, then the header-filled one.
/// </summary>
internal sealed class ShrinkagePresetLayout : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawRectangle(0.25f, 0.25f, 0.5f, 0.5f, ThemeConfig.GetAccentFillColor(), true, 2f);
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.8f, ThemeConfig.GetHeaderFillColor(), true, 2f);
    }
}

/// <summary>
/// Paints a fixed icon: one line in the header fill color and one rectangle in the accent fill
/// color.
/// </summary>
internal sealed class PanelIconCanvas : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawLine(0.1f, 0.1f, 0.1f, 0.9f, ThemeConfig.GetHeaderFillColor(), 2f);
        DrawRectangle(0.25f, 0.25f, 0.5f, 0.5f, ThemeConfig.GetAccentFillColor(), true, 2f);
    }
}

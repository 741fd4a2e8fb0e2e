/// <summary>
/// Draws a fixed figure: five border-colored lines, a header-colored line at 0.95, an accent
/// rectangle from 0 to 0.2, and one resource label.
/// </summary>
internal sealed class GizmoScene : CanvasBase
{
    protected override void DrawScene()
    {
        base.DrawLine(0.2f, 0.2f, 0.2f, 1f, ThemeConfig.GetBorderFillColor(), 2f);
        base.DrawLine(0.8f, 0.2f, 0.8f, 1f, ThemeConfig.GetBorderFillColor(), 2f);
        base.DrawLine(0.5f, 0.55f, 0.8f, 0.9f, ThemeConfig.GetBorderFillColor(), 2f);
        base.DrawLine(0.5f, 0.55f, 0.2f, 0.9f, ThemeConfig.GetBorderFillColor(), 2f);
        base.DrawLine(0.5f, 0.55f, 0.5f, 0.2f, ThemeConfig.GetBorderFillColor(), 2f);
        // This line is thicker, at 3.
        base.DrawLine(0f, 0.95f, 1f, 0.95f, ThemeConfig.GetHeaderFillColor(), 3f);
        base.DrawRectangle(0f, 0f, 1f, 0.2f, ThemeConfig.GetAccentFillColor(), false, 1f);
        base.DrawLabel(base.ForegroundColor(), ResourceStrings.GetString(1582506282), 0.1f, 0.25f, 1f, false);
    }
}

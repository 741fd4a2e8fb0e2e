/// <summary>
/// Draws a tree-support icon in unit coordinates: a vertical trunk, two short arms bending inward
/// to meet it at 0.65, a base line near the bottom and an unfilled accent rectangle across the top.
/// </summary>
internal sealed class TreeSupportGenerator : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawLine(0.5f, 0.2f, 0.5f, 1f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawLine(0.2f, 0.2f, 0.2f, 0.35f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawLine(0.8f, 0.2f, 0.8f, 0.35f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawLine(0.2f, 0.35f, 0.5f, 0.65f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawLine(0.8f, 0.35f, 0.5f, 0.65f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawLine(0f, 0.95f, 1f, 0.95f, ThemeConfig.GetHeaderFillColor(), 3f);
        DrawRectangle(0f, 0f, 1f, 0.2f, ThemeConfig.GetAccentFillColor(), false, 1f);
    }
}

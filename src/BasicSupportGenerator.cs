/// <summary>
/// Draws an icon: a thick border-coloured vertical line under an accent-coloured rectangle at the
/// top, with a header-coloured base line.
/// </summary>
internal sealed class BasicSupportGenerator : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawLine(0.5f, 0.3f, 0.5f, 1f, ThemeConfig.GetBorderFillColor(), 3.0f);
        DrawRectangle(0.1f, 0f, 0.8f, 0.4f, ThemeConfig.GetAccentFillColor(), false, 1.0f);
        DrawLine(0.15f, 0.95f, 0.85f, 0.95f, ThemeConfig.GetHeaderFillColor(), 3.0f);
    }
}

/// <summary>
/// Draws lines from (0.2, 0.15) and (0.8, 0.15) that meet at (0.5, 0.6), a third line from there to
/// (0.5, 1), and header-colored dots on the three upper points.
/// </summary>
internal sealed class TriangleCurveLayout : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawLine(0.2f, 0.15f, 0.5f, 0.6f, ThemeConfig.GetBorderFillColor(), 4f);
        DrawLine(0.8f, 0.15f, 0.5f, 0.6f, ThemeConfig.GetBorderFillColor(), 4f);
        DrawLine(0.5f, 0.6f, 0.5f, 1f, ThemeConfig.GetBorderFillColor(), 4f);
        // The dots are drawn after the lines, so they paint over the line ends.
        DrawDot(new SkiaSharp.SKPoint(0.2f, 0.15f), 0.3f, ThemeConfig.GetHeaderFillColor(), false);
        DrawDot(new SkiaSharp.SKPoint(0.8f, 0.15f), 0.3f, ThemeConfig.GetHeaderFillColor(), false);
        DrawDot(new SkiaSharp.SKPoint(0.5f, 0.6f), 0.3f, ThemeConfig.GetHeaderFillColor(), false);
    }
}

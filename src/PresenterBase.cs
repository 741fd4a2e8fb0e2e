/*
 * Draws a fixed icon in unit coordinates: vertical lines at x 0.2 and 0.8 from y 0.2 to 1, strokes
 * along y 0.95, and dots at both lines' y 0.2 ends.
 */
using SkiaSharp;

internal sealed class PresenterBase : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawLine(0.2f, 0.2f, 0.2f, 1f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawLine(0.8f, 0.2f, 0.8f, 1f, SKColors.Gray, 2f);
        DrawLine(0f, 0.95f, 0.4f, 0.95f, ThemeConfig.GetHeaderFillColor(), 3f);
        DrawLine(0.6f, 0.95f, 0.95f, 0.95f, SKColors.Gray, 3f);
        DrawDot(new SKPoint(0.2f, 0.2f), 0.4f, ThemeConfig.GetAccentColor(), false);
        DrawDot(new SKPoint(0.8f, 0.2f), 0.4f, SKColors.LightGray, false);
    }
}

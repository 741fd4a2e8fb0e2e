/*
 * Draws an icon from two vertical lines in the border color, a dot in the accent color at (0.5,
 * 0.4), and a green sector.
 */
using SkiaSharp;

internal sealed class ArcSketch : CanvasBase
{
    protected override void DrawIcon()
    {
        DrawLine(0.2f, 0.4f, 0.2f, 1f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawLine(0.4f, 0.4f, 0.4f, 1f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawDot(new SKPoint(0.5f, 0.4f), 0.6f, ThemeConfig.GetAccentFillColor(), false);
        DrawSector(SKColors.Green, 0.2f, 0.2f, 0.6f, 0.6f, 90f, 180f, false, 1f);
    }
}

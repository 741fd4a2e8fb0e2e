/*
 * Draws an icon of three dots joined by lines: two arms run from the top corners to a point 60%
 * down, and a stem runs on to the bottom edge. Dots are drawn after the lines.
 */
using SkiaSharp;

internal sealed class DrawingDemo : IconDrawer {
    protected override void OnPaintContent() {
        DrawLine(0.2f, 0.15f, 0.5f, 0.6f, SKColors.DarkRed, 2f);
        DrawLine(0.8f, 0.15f, 0.5f, 0.6f, SKColors.LightGray, 2f);
        DrawLine(0.5f, 0.6f, 0.5f, 1f, SKColors.LightGray, 2f);
        DrawDot(new SKPoint(0.2f, 0.15f), 0.3f, ColorPalette.GetHeaderFillColor(), false);
        DrawDot(new SKPoint(0.8f, 0.15f), 0.3f, ColorPalette.GetHeaderFillColor(), false);
        DrawDot(new SKPoint(0.5f, 0.6f), 0.3f, ColorPalette.GetHeaderFillColor(), false);
    }
}

/*
 * Draws a six-point outline whose top edge rises to a peak, then draws the three peak vertices
 * again as a second pale violet red polygon over it.
 */
using SkiaSharp;

internal sealed class CurveSketch2 : CanvasBase
{
    protected override void DrawCanvas()
    {
        SKPoint[] outline =
        {
            new SKPoint(0.0f, 0.0f),
            new SKPoint(0.0f, 0.5f),
            new SKPoint(0.25f, 0.9f),
            new SKPoint(0.6f, 0.5f),
            new SKPoint(1.0f, 0.5f),
            new SKPoint(1.0f, 0.0f)
        };
        DrawPolygon(outline, ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
        // These are the outline's second to fourth points, so this shape lies on the outline's
        // peak.
        SKPoint[] curve =
        {
            new SKPoint(0.0f, 0.5f),
            new SKPoint(0.25f, 0.9f),
            new SKPoint(0.6f, 0.5f)
        };
        DrawPolygon(curve, SKColors.PaleVioletRed, false, ResourceStrings.GetString(1582508818), 1f);
    }
}

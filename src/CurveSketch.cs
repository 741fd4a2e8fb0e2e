/*
 * Draws a small curve icon in unit coordinates over a dot grid: a thick foreground line, a closed
 * triangle in the inverse color, then a thinner inverse line.
 */
using SkiaSharp;

internal sealed class CurveSketch : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawDotGrid(ForegroundColor(), OutlineStrokeWidth);
        SKPoint[] src = new SKPoint[3]
        {
            new SKPoint(0.4f, 0.4f),
            new SKPoint(0.9f, 0.6f),
            new SKPoint(0.6f, 0.9f)
        };
        DrawLine(0.7f, 0.7f, 1f, 1f, ForegroundColor(), 3f);
        DrawPolygon(src, InverseColor(), true, ResourceStrings.GetString(1582528879), 1f);
        // Drawn last, thinner and ending at 0.95, so an edge of the earlier 3-wide foreground line
        // stays visible around it.
        DrawLine(0.7f, 0.7f, 0.95f, 0.95f, InverseColor(), 2f);
    }
}

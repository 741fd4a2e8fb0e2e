/*
 * Draws an icon in coordinates from 0 to 1: a triangle outline near the top and a dot in the
 * centre, both in the foreground colour, then an arc in the inverse colour.
 */
using SkiaSharp;

internal class ShapeIconPainter : CanvasBase
{
    protected override void DrawIcon()
    {
        SKColor color = ForegroundColor();
        SKPoint[] triangle = new SKPoint[]
        {
            new SKPoint(0.5f, 0f),
            new SKPoint(0.3f, 0.3f),
            new SKPoint(0.7f, 0.3f)
        };
        DrawPolygon(triangle, color, false, ResourceStrings.GetString(1582508818), 1f);
        DrawDot(new SKPoint(0.5f, 0.5f), 0.6f, color, false);
        DrawArc(InverseColor(), 0.3f, 0.3f, 0.4f, 0.4f, 90f, 90f, 1f);
    }
}

/*
 * Draws a small icon made of a half arc, a vertical line and an outline triangle, all in the
 * secondary colour.
 */
using SkiaSharp;

internal sealed class TriangleIcon3 : CanvasBase
{
    protected override void DrawCanvas()
    {
        SKColor color = SecondaryColor();
        DrawArc(color, 0.2f, 0.2f, 0.6f, 0.6f, 180f, 180f, 3f);
        DrawLine(0.8f, 0.5f, 0.8f, 0.8f, color, 3f);
        DrawPolygon(new SKPoint[] { new SKPoint(0.4f, 0.5f), new SKPoint(0f, 0.5f), new SKPoint(0.2f, 0.8f) }, color, false, ResourceStrings.GetString(1582508818), 1f);
    }
}

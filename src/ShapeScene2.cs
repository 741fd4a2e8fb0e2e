/*
 * Fills a four-point polygon in the border fill colour, then a triangle in the header fill colour
 * that overlaps it. Both fills pass false and the same resource string.
 */
using SkiaSharp;


internal sealed class ShapeScene2 : CanvasBase
{
    protected override void DrawCanvas()
    {
        SKPoint[] points1 = new SKPoint[]
        {
            new SKPoint(0.2f, 0.0f),
            new SKPoint(1.0f, 0.2f),
            new SKPoint(1.0f, 0.9f),
            new SKPoint(0.2f, 0.15f)
        };
        FillPolygon(points1, ThemeConfig.GetBorderFillColor(), false, ResourceStrings.GetString(1582508818));

        SKPoint[] points2 = new SKPoint[]
        {
            new SKPoint(0.45f, 0.35f),
            new SKPoint(0.4f, 0.8f),
            new SKPoint(0.1f, 0.5f)
        };
        FillPolygon(points2, ThemeConfig.GetHeaderFillColor(), false, ResourceStrings.GetString(1582508818));
    }
}

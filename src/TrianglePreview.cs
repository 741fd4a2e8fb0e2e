/*
 * Paints an icon of a rectangle and a triangle, both in the contrast color; the triangle points
 * left, tip at (0.5, 0.5), base on x = 0.9 from y 0.2 to 0.8.
 */
using SkiaSharp;

internal sealed class TrianglePreview : IconDrawer
{

  

    protected override void OnPaintContent()
    {
        // Coordinates are from 0 to 1
        DrawRectangle(0.1f, 0.2f, 0.5f, 0.6f, GetContrastColor(),false,1f);

        SKPoint[] points = new SKPoint[]
        {
            new SKPoint(0.5f, 0.5f),
            new SKPoint(0.9f, 0.8f),
            new SKPoint(0.9f, 0.2f),
        };

        DrawPolygon(points, GetContrastColor(), false, "200, 40", 1);

    }




}

/*
 * Paints a four-sided shape in the inverse contrast color, using the palette stroke color as a hex
 * string and width 2. It then draws a contrast-colored dot of radius 0.25 on each corner.
 */
using System.Linq;
using SkiaSharp;

internal sealed class QuadrilateralIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        float radius = 0.25f;
        SKPoint[] points = new SKPoint[4]
        {
            new SKPoint(0.1f, 0.1f),
            new SKPoint(0.9f, 0.3f),
            new SKPoint(0.8f, 0.8f),
            new SKPoint(0.2f, 0.5f)
        };
        DrawPolygon(points.ToArray(), GetInverseContrastColor(), true, DrawingHelpers.ToHexString(ColorPalette.GetStrokePaint()), 2f);
        foreach (SKPoint point in points)
        {
            DrawDot(point, radius, GetContrastColor(), false);
        }
    }
}

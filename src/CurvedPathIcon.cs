/*
 * Draws a five-point accent polygon across the top, a vertical line in the table border colour
 * shifted by -30 through OffsetColorBy, and a four-point polygon in the table border colour below
 * it. Both polygons use the same string resource and stroke width 1.
 */
using SkiaSharp;

internal class CurvedPathIcon : CanvasBase
{
    protected override void DrawIcon()
    {
        SKPoint[] points = {
            new SKPoint(0.0f, 0.0f),
            new SKPoint(1f,0.0f),
            new SKPoint(1f,0.2f),
            new SKPoint(0.2f,0.4f),
            new SKPoint(0f,0.4f)
        };
        DrawPolygon(points, ThemeConfig.GetAccentColor(), false, ResourceStrings.GetString(1582508818), 1f);

        DrawLine(0.1f, 0.4f, 0.1f, 1f, BitmapHelpers.OffsetColorBy(ThemeConfig.GetTableBorderColor(), -30), 2f);
        SKPoint[] points2 = {
            new SKPoint(0.25f, 0.4f),
            new SKPoint(0.25f, 1f),
            new SKPoint(1f,0.6f),
            new SKPoint(1f,0.2f)
        };
        DrawPolygon(points2, ThemeConfig.GetTableBorderColor(), false, ResourceStrings.GetString(1582508818), 1f);
    }
}

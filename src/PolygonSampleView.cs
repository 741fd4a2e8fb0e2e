/*
 * Paints a fixed icon made of a four-point polygon with coordinates between 0 and 1, a tick mark,
 * and three red lines that meet at (0.95, 0.4).
 */
using FCore.Extensions;
using SkiaSharp;

internal sealed class PolygonSampleView : IconDrawer
{
    protected override void OnPaintContent()
    {
        //Draw points
        SKPoint[] points = { new SKPoint(0.1f, 0.1f),
                             new SKPoint(0.6f, 0.1f),
                             new SKPoint(0.5f, 0.7f),
                             new SKPoint(0.1f, 0.8f)
                            };
        DrawPolygon(points, ColorPalette.GetStrokePaint(), true, EncodedStringTable.LookupString(-2032477356), 1f);

        DrawTick(-0.2f, 0.0f);

        // The first line is the shaft and the next two run in from above and below to the same
        // tip, so together they draw a right-pointing arrowhead.
        DrawLine(0.3f, 0.4f, 0.95f, 0.4f, SKColors.Red, 1.5f);
        DrawLine(0.75f, 0.25f, 0.95f, 0.4f, SKColors.Red, 1.5f);
        DrawLine(0.75f, 0.55f, 0.95f, 0.4f, SKColors.Red, 1.5f);
    }
}

/*
 * Draws three filled triangles that share the edge from (0.1, 0.9) to (0.9, 0.1), each in a
 * different shade taken from the stroke paint, then traces that shared edge in red on top.
 */
using SkiaSharp;

internal sealed class ArrowPaletteDemo : IconDrawer
{
    protected override void OnPaintContent()
    {

        DrawPolygon(new SKPoint[] { new SKPoint(0.1f, 0.9f), new SKPoint(0.9f, 0.1f), new SKPoint(1.0f, 0.8f) }, ColorPalette.GetStrokePaint(), true, $"/vMaijKHgnH/DE80a5ZOXg==", 1f);
        // Channel offsets of -60 and +30 give the other two triangles shades that differ from the
        // first.
        DrawPolygon(new SKPoint[] { new SKPoint(0.1f, 0.9f), new SKPoint(0.9f, 0.1f), new SKPoint(0.0f, 0.3f) }, DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), -60), true, $"/vMaijKHgnH/DE80a5ZOXg==", 1f);
        DrawPolygon(new SKPoint[] { new SKPoint(0.1f, 0.9f), new SKPoint(0.9f, 0.1f),new SKPoint(0.3f, 0.0f) }, DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30), true, $"/vMaijKHgnH/DE80a5ZOXg==", 1f);

        //red arrow
        DrawLine(0.1f, 0.9f, 0.9f, 0.1f, SKColors.Red,2f);
    }
}

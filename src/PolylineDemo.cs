/*
 * Draws an open six-point outline in light gray, then redraws its middle three points in gray on
 * top.
 */
using SkiaSharp;

internal sealed class PolylineDemo : IconDrawer
{
    protected override void OnPaintContent()
    {
        // The shape rises from the origin to a peak at (0.25, 0.9) and ends at (1, 0). closed is
        // false, so no segment joins the last point back to the first.
        SkiaSharp.SKPoint[] array = new SkiaSharp.SKPoint[6]
        {
            new SkiaSharp.SKPoint(0f, 0f),
            new SkiaSharp.SKPoint(0f, 0.5f),
            new SkiaSharp.SKPoint(0.25f, 0.9f),
            new SkiaSharp.SKPoint(0.6f, 0.5f),
            new SkiaSharp.SKPoint(1f, 0.5f),
            new SkiaSharp.SKPoint(1f, 0f)
        };
        SkiaSharp.SKColor color = SkiaSharp.SKColors.LightGray;
        bool closed = false;
        string functionName = EncodedStringTable.LookupString(-2032505798);
        float width = 1f;
        this.DrawPolygon(array, color, closed, functionName, width);
        // These are points 1 to 3 of the first array. Drawn second, this darker segment covers the
        // peak of the lighter line.
        array = new SkiaSharp.SKPoint[3]
        {
            new SkiaSharp.SKPoint(0f, 0.5f),
            new SkiaSharp.SKPoint(0.25f, 0.9f),
            new SkiaSharp.SKPoint(0.6f, 0.5f)
        };
        color = SkiaSharp.SKColors.Gray;
        closed = false;
        functionName = EncodedStringTable.LookupString(-2032505798);
        width = 1f;
        this.DrawPolygon(array, color, closed, functionName, width);
    }
}

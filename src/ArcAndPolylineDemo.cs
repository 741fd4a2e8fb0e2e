/*
 * Paints a small icon with inherited IconDrawer helpers, in order: a dot in the header fill color,
 * a red horizontal line at y 0.1, then an open three-point polyline in the same header color.
 */
using SkiaSharp;

internal sealed class ArcAndPolylineDemo : IconDrawer
{
    protected override void OnPaintContent()
    {
        this.DrawDot(new SkiaSharp.SKPoint(0.2f, 0.8f), 1.1f, ColorPalette.GetHeaderFillColor(), true);
        this.DrawLine(0f, 0.1f, 1f, 0.1f, SkiaSharp.SKColors.Red, 1f);
        SkiaSharp.SKPoint[] points = new SkiaSharp.SKPoint[3]
        {
            new SkiaSharp.SKPoint(0.8f, 0.1f),
            new SkiaSharp.SKPoint(1f, 0.4f),
            new SkiaSharp.SKPoint(0.6f, 0.4f)
        };
        SkiaSharp.SKColor color = ColorPalette.GetHeaderFillColor();
        bool closed = false;
        string functionName = EncodedStringTable.LookupString(-2032505798);
        float width = 1f;
        this.DrawPolygon(points, color, closed, functionName, width);
    }
}

/*
 * Draws two arcs in the contrast colour with the same bounds, sweeping 75 to 180 degrees and 255
 * to 360 degrees. A filled-outline triangle sits on y 0.5 at each side, with its tip at (0.2, 0.2)
 * on the left and (0.8, 0.8) on the right.
 */
using SkiaSharp;
internal sealed class TriangleMarkerPainter : IconDrawer
{
    
    protected override void OnPaintContent()
    {
        var color = GetContrastColor();
        DrawArcStroke(color, 0.2f, 0.2f, 0.6f, 0.6f, 75.0f, 105.0f, 2.0f);
        DrawArcStroke(color, 0.2f, 0.2f, 0.6f, 0.6f, 255.0f, 105.0f, 2.0f);
        DrawPolygon([
                new SkiaSharp.SKPoint(0.0f, 0.5f),
                new SkiaSharp.SKPoint(0.4f, 0.5f),
                new SkiaSharp.SKPoint(0.2f, 0.2f)
            ], color, false, EncodedStringTable.LookupString(-2032505798), 1.0f);
        DrawPolygon([
                new SkiaSharp.SKPoint(0.6f, 0.5f),
                new SkiaSharp.SKPoint(1f, 0.5f),
                new SkiaSharp.SKPoint(0.8f, 0.8f)
            ], color, false, EncodedStringTable.LookupString(-2032505798), 1.0f);
    }
}

/*
 * Draws an icon in unit coordinates, where 0 to 1 spans the drawing area: an outlined top shape, a
 * vertical accent line under its left side, and an accent-coloured quadrilateral to the right.
 */
using SkiaSharp;

internal sealed class PathPainter : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Full-width top band that ends in a slant, running from (1,0.2) down to (0.2,0.4).
        SKPoint[] skpoints5 = { new SKPoint(0f, 0f), new SKPoint(1f, 0f), new SKPoint(1f, 0.2f), new SKPoint(0.2f, 0.4f), new SKPoint(0f, 0.4f) };
        DrawPolygon(skpoints5, ColorPalette.OutlineColor(), false, EncodedStringTable.LookupString(-2032505798), 1);
        // Width 2 line at x = 0.1 from the band's bottom to the bottom edge, coloured by passing
        // -30 to Brighten.
        DrawLine(0.1f, 0.4f, 0.1f, 1f, DrawingHelpers.Brighten(ColorPalette.AccentColor(), -30), 2);
        SKPoint[] skpoints6 = { new SKPoint(0.25f, 0.4f), new SKPoint(0.25f, 1.0f), new SKPoint(1.0f, 0.6f), new SKPoint(1.0f, 0.2f) };
        DrawPolygon(skpoints6, ColorPalette.AccentColor(), false, EncodedStringTable.LookupString(-2032505798), 1);
    }
}

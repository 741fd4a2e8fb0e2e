/*
 * Paints an icon in unit coordinates. A frame uses the stroke color shifted by 30 and a triangle
 * from the center to the bottom corners uses it shifted by -60. Contrast lines then draw a shallow
 * diagonal and three spokes from (0.5,0.5) to both lower corners and the top edge.
 */
using SkiaSharp;

internal sealed class TriangleMarkerGraphic : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0, 0, 1, 1, DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30), false, 1);
        DrawPolygon(new SKPoint[] { new SKPoint(0.5f, 0.5f), new SKPoint(0.15f, 1f), new SKPoint(0.85f, 1f) }, DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), -60), false, EncodedStringTable.LookupString(-2032505798), 1);
        DrawLine(0, 0.4f, 1, 0.6f, GetContrastColor(), 1);
        DrawLine(0.5f, 0.5f, 0.15f, 1, GetContrastColor(), 1);
        DrawLine(0.5f, 0.5f, 0.5f, 0, GetContrastColor(), 1);
        DrawLine(0.5f, 0.5f, 0.85f, 1, GetContrastColor(), 1);
    }
}

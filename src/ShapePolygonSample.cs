/*
 * Paints a sample icon: a gray rectangle, a four-point polygon and a triangle drawn with the
 * stroke paint, then a contrasting rectangle and a text label.
 */
using SkiaSharp;

sealed class ShapePolygonSample : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0.2f, 0.2f, 0.6f, 0.6f, SKColors.Gray, true, 1f);

        // convex polygons
        var pls = new[] {
                    new SKPoint(0.9f,0f),
                    new SKPoint(1.0f,0.1f),
                    new SKPoint(0.5f,0.6f),
                    new SKPoint(0.4f,0.5f)
                };
        DrawPolygon(pls, ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798), 1f);

        var plg = new[] {
                    new SKPoint(0.5f,0f),
                    new SKPoint(1f,0f),
                    new SKPoint(1f,0.5f),
                };
        // This triangle spans the top-right corner, from (0.5,0) across to (1,0) and down to
        // (1,0.5).
        DrawPolygon(plg, ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798), 1f);

        // Outlined rectangle across the middle
        DrawRectangle(-0.1f, 0.4f, 1.2f, 0.6f, GetInverseContrastColor(), false, 1f);

        // Text
        DrawText(GetContrastColor(), EncodedStringTable.LookupString(-2032511765), 0f, 0.4f, 1.0f, false);
    }

}

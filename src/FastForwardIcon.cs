/*
 * Paints three dots with the stroke paint, then two right-pointing triangles, the second drawn on
 * top of the first.
 */
using SkiaSharp;

internal sealed class FastForwardIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(0.8f, 0.3f), 0.35f, ColorPalette.GetStrokePaint(), true);
        DrawDot(new SKPoint(0.8f, 0.7f), 0.35f, ColorPalette.GetStrokePaint(), true);
        DrawDot(new SKPoint(0.19999999f, 0.5f), 0.35f, ColorPalette.GetStrokePaint(), true);
        DrawPolygon(new SKPoint[3]
        {
            new SKPoint(0.25f, 0.25f),
            new SKPoint(0.25f, 0.75f),
            new SKPoint(0.75f, 0.5f)
        }, GetInverseContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        // This triangle is drawn after the larger one so it covers it, and its vertices lie inside
        // the first one, which leaves a rim in the inverse contrast color.
        DrawPolygon(new SKPoint[3]
        {
            new SKPoint(0.35f, 0.35f),
            new SKPoint(0.35f, 0.66f),
            new SKPoint(0.65f, 0.5f)
        }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

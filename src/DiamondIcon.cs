/*
 * Paints a diamond outline, its corners at the edge midpoints of the 0 to 1 box, crossed by two
 * full-width fuchsia lines at heights 0.4 and 0.6.
 */
using SkiaSharp;

internal sealed class DiamondIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[4]
        {
            new SKPoint(0.5f, 0f),
            new SKPoint(0.9f, 0.5f),
            new SKPoint(0.5f, 1f),
            new SKPoint(0.1f, 0.5f)
        }, ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        DrawLine(0f, 0.4f, 1f, 0.4f, SKColors.Fuchsia, 1.5f);
        DrawLine(0f, 0.6f, 1f, 0.6f, SKColors.Fuchsia, 1.5f);
    }
}

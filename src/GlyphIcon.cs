/*
 * Draws a glyph in the primary colour: an arc starting at 180° and sweeping 180°, a vertical line
 * at x 0.2 from y 0.5 down to 0.8, and a downward-pointing triangle on the right.
 */
using SkiaSharp;

internal sealed class GlyphIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKColor color = GetPrimaryColor();
        DrawArcStroke(color, 0.2f, 0.2f, 0.6f, 0.6f, 180f, 180f, 3f);
        DrawLine(0.2f, 0.5f, 0.2f, 0.8f, color, 3f);
        DrawPolygon(new SKPoint[]
        {
            new SKPoint(0.6f, 0.5f),
            new SKPoint(1f, 0.5f),
            new SKPoint(0.8f, 0.8f)
        }, color, false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

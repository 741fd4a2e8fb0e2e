/*
 * Paints a box-like icon: a rectangle in the accent color, a slanted quadrilateral in the shade
 * color over its lower part, and text placed at (0.5, 0.0) in the contrast color.
 */
using SkiaSharp;

/// <summary>
/// Quadrilateral model preview icon.
/// </summary>
internal sealed class TrapezoidDrawing : IconDrawer
{
    /// <summary>
    /// Quadrilateral model preview draw.
    /// </summary>
    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[] { new SKPoint(0.0f, 0.2f), new SKPoint(0.0f, 1.0f), 
                                new SKPoint(0.8f, 1.0f), new SKPoint(0.8f, 0.2f)},
              GetAccentColor(), false, EncodedStringTable.LookupString(-2032505798), 1.0f);

        // Drawn after the rectangle, so this face covers the rectangle's area between y 0.6 and
        // 1.0.
        DrawPolygon(new SKPoint[] { new SKPoint(0.0f, 1.0f), new SKPoint(0.8f, 1.0f),
                                new SKPoint(1.0f, 0.6f), new SKPoint(0.2f, 0.6f)},
              GetShadeColor(), false, EncodedStringTable.LookupString(-2032505798), 1.0f);

        DrawText(GetContrastColor(), EncodedStringTable.LookupString(-2032480900), 0.5f, 0.0f, 1.0f, false);
    }
}

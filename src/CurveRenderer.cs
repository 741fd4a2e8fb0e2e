/*
 * Draws five evenly spaced horizontal lines under a diagonal bar capped by a corner triangle.
 */
using SkiaSharp;

internal sealed class CurveRenderer : IconDrawer
{
    protected override void OnPaintContent()
    {
        for (int i = 0; i < 5; i++)
        {
            // With a 0.18 step, the lines sit at y = 1, 0.82, 0.64, 0.46 and 0.28, each running
            // from x = 0.15 to 1.
            DrawLine(0.15f, 1f - (float)i * 0.18f, 1f, 1f - (float)i * 0.18f, ColorPalette.GetStrokePaint(), 2f);
        }
        // A slanted four-point bar reaching from near the top-right corner to the middle.
        DrawPolygon(new SKPoint[]
        {
            new SKPoint(0.9f, 0f),
            new SKPoint(1f, 0.1f),
            new SKPoint(0.5f, 0.6f),
            new SKPoint(0.4f, 0.5f)
        }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        // A triangle at the top-right corner, placed where the bar's upper end lies.
        DrawPolygon(new SKPoint[]
        {
            new SKPoint(0.5f, 0f),
            new SKPoint(1f, 0f),
            new SKPoint(1f, 0.5f)
        }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

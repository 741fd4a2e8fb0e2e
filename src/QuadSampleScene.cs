/*
 * Paints a small figure in unit coordinates: a muted triangle along the top and a quadrilateral in
 * the secondary colour below it. Two thick vertical lines in a darkened secondary colour are drawn
 * over the quadrilateral.
 */
using SkiaSharp;

internal sealed class QuadSampleScene : IconDrawer
{
    protected override void OnPaintContent()
    {
        SkiaSharp.SKPoint[] top = new SkiaSharp.SKPoint[3]
        {
      new SkiaSharp.SKPoint(0f, 0f), new SkiaSharp.SKPoint(1f, 0f), new SkiaSharp.SKPoint(0f, 0.3f)
        };
        DrawPolygon(top, ColorPalette.MutedColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        // Slanted quadrilateral from x 0 to 0.9, drawn after the triangle so it lies on top where
        // they meet.
        SkiaSharp.SKPoint[] side = new SkiaSharp.SKPoint[4]
        {
      new SkiaSharp.SKPoint(0f, 0.35f), new SkiaSharp.SKPoint(0.9f, 0.05f), new SkiaSharp.SKPoint(0.9f, 0.65f), new SkiaSharp.SKPoint(0f, 0.95f)
        };
        DrawPolygon(side, ColorPalette.SecondaryColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        // A brightness change of -30 darkens the secondary colour. The lines are drawn at width 2
        // against the outlines' width 1.
        DrawLine(0.3f, 0.3f, 0.3f, 0.9f, DrawingHelpers.Brighten(ColorPalette.SecondaryColor(), -30), 2f);
        DrawLine(0.6f, 0.2f, 0.6f, 0.8f, DrawingHelpers.Brighten(ColorPalette.SecondaryColor(), -30), 2f);
    }
}

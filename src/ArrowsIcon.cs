/*
 * Paints an icon of three dots under two nested right-pointing triangles. Shapes are drawn in call
 * order, so later shapes cover earlier ones.
 */
using SkiaSharp;

internal sealed class ArrowsIcon : IconDrawer {
    protected override void OnPaintContent() {
        DrawDot(new SKPoint(0.2f, 0.7f), 0.35f, ColorPalette.GetTableBorderColor(), true);
        DrawDot(new SKPoint(0.8f, 0.7f), 0.35f, ColorPalette.GetTableBorderColor(), true);
        DrawDot(new SKPoint(0.8f, 0.5f), 0.35f, ColorPalette.GetStrokePaint(), true);
        DrawPolygon(new[] { new SKPoint(0.25f, 0.25f), new SKPoint(0.25f, 0.75f), new SKPoint(0.75f, 0.5f) }, GetInverseContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        // This smaller inner triangle uses the contrast color and is drawn after the outer one, so
        // it sits on top of it.
        DrawPolygon(new[] { new SKPoint(0.35f, 0.35f), new SKPoint(0.35f, 0.66f), new SKPoint(0.65f, 0.5f) }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

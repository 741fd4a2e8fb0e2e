/*
 * Paints four large filled dots in unit coordinates. It then draws two nested triangles over them,
 * an outer one in the inverse contrast colour and a smaller inner one in the contrast colour.
 */
using SkiaSharp;

internal sealed class TriangleSampleScene : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Dots of radius 0.35 overlap heavily; the second one uses the secondary colour and the
        // others the accent colour.
        DrawDot(new SkiaSharp.SKPoint(0.2f, 0.3f), 0.35f, ColorPalette.AccentColor(), true);
        DrawDot(new SkiaSharp.SKPoint(0.2f, 0.7f), 0.35f, ColorPalette.SecondaryColor(), true);
        DrawDot(new SkiaSharp.SKPoint(0.8f, 0.7f), 0.35f, ColorPalette.AccentColor(), true);
        DrawDot(new SkiaSharp.SKPoint(0.8f, 0.5f), 0.35f, ColorPalette.AccentColor(), true);
        DrawPolygon(new SkiaSharp.SKPoint[3]
        {
        new SkiaSharp.SKPoint(0.25f, 0.25f), new SkiaSharp.SKPoint(0.25f, 0.75f), new SkiaSharp.SKPoint(0.75f, 0.5f)
        }, GetInverseContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        // The inner triangle is drawn last and sits inside the outer one, leaving the outer colour
        // visible as a border.
        DrawPolygon(new SkiaSharp.SKPoint[3]
        {
        new SkiaSharp.SKPoint(0.35f, 0.35f), new SkiaSharp.SKPoint(0.35f, 0.66f), new SkiaSharp.SKPoint(0.65f, 0.5f)
        }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

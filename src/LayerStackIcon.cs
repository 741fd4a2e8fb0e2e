/*
 * Paints an icon of four horizontal stroke-colored lines, two wide, at heights 0.1, 0.3, 0.5 and
 * 0.9. Over them it draws a filled triangle in the contrast color, outlined with the inverse
 * contrast color passed as a hex string.
 */
using SkiaSharp;

sealed class LayerStackIcon : global::IconDrawer
{
    protected override void OnPaintContent()
    {
        float lineWidth = 2f;
        DrawLine(0f, 0.1f, 0.9f, 0.1f, global::ColorPalette.GetStrokePaint(), lineWidth);
        DrawLine(0f, 0.3f, 0.9f, 0.3f, global::ColorPalette.GetStrokePaint(), lineWidth);
        DrawLine(0f, 0.5f, 0.9f, 0.5f, global::ColorPalette.GetStrokePaint(), lineWidth);
        DrawLine(0f, 0.9f, 0.9f, 0.9f, global::ColorPalette.GetStrokePaint(), lineWidth);
        DrawPolygon(new SKPoint[] { new SKPoint(0.5f, 0.5f), new SKPoint(0.95f, 0.5f), new SKPoint(0.75f, 0.95f) }, GetContrastColor(), true, global::DrawingHelpers.ToHexString(GetInverseContrastColor()), 1f);
    }
}

/*
 * Paints an icon of four lines, two in the X-axis color and two gray, plus a three-point polygon
 * in the contrast color, all in unit coordinates.
 */
using SkiaSharp;

internal sealed class SpruePainter : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0f, 0f, 0f, 1f, ColorPalette.AxisXColor(), 2f);
        DrawLine(0.4f, 0f, 0f, 0.4f, ColorPalette.AxisXColor(), 2f);
        DrawLine(0.5f, 0f, 0.5f, 1f, SKColors.Gray, 2f);
        DrawLine(0.9f, 0f, 0.5f, 0.4f, SKColors.Gray, 2f);

        DrawPolygon(new[]
        {
            new SKPoint(0.25f, 0.5f), new SKPoint(0.6f, 0.75f),
            new SKPoint(0.25f, 1.0f)
        }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

/*
 * Draws an arrow in unit coordinates: a three-point head in the accent colour offset by +30, then
 * a four-point polygon in the accent offset by -60 painted over it, then a red line of width 2 on
 * top.
 */
using SkiaSharp;

internal sealed class PolylineDrawing : CanvasBase
{
    protected override void Render()
    {
        SKPoint[] arrow = new SKPoint[] { new SKPoint(0.4f, 0f), new SKPoint(1f, 0.5f), new SKPoint(0.4f, 1f) };
        DrawPolygon(arrow, BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30), true, ResourceStrings.GetString(1582529214), 1f);

        SKPoint[] shaft = new SKPoint[] { new SKPoint(0f, 1f), new SKPoint(0.8f, 0.5f), new SKPoint(0.4f, 0.5f), new SKPoint(0.4f, 0.2f) };
        DrawPolygon(shaft, BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), -60), true, ResourceStrings.GetString(1582529214), 1f);

        DrawLine(0.8f, 0.5f, 0.4f, 0.5f, SKColors.Red, 2f);
    }
}

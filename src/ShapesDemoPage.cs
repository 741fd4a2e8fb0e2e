/*
 * Draws a grey rectangle, then a slanted four-point stroke and a three-point triangle reaching the
 * 1, 0 corner, both in the accent fill color.
 */
using SkiaSharp;

internal sealed class ShapesDemoPage : CanvasBase
{
    protected override void DrawIcon()
    {
        DrawRectangle(0.2f, 0.2f, 0.6f, 0.6f, SKColors.Gray, true, 1f);

        SKPoint[] stroke = new SKPoint[] { new SKPoint(0.9f, 0f), new SKPoint(1f, 0.1f), new SKPoint(0.5f, 0.6f), new SKPoint(0.4f, 0.5f) };
        DrawPolygon(stroke, ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);

        SKPoint[] corner = new SKPoint[] { new SKPoint(0.5f, 0f), new SKPoint(1f, 0f), new SKPoint(1f, 0.5f) };
        DrawPolygon(corner, ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
    }
}

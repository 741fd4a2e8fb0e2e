/*
 * Paints a filled dot in the stroke color with two dark red lines across it.
 */
using SkiaSharp;

internal sealed class AlertIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(1f, 1f), 1.8f, ColorPalette.GetStrokePaint(), false);
        DrawLine(0.6f, 0.1f, 1.0f, 0.1f, SKColors.DarkRed, 2f);
        DrawLine(0.4f, 0.3f, 1.0f, 0.3f, SKColors.DarkRed, 2f);
    }
}

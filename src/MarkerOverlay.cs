/*
 * Paints an icon in two layers: a stroke-paint dot with a contrast-colored asterisk toward the
 * upper left, then a half-transparent red dot ringed in solid red toward the lower right.
 */
using SkiaSharp;

internal sealed class MarkerOverlay : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(0.4f, 0.4f), 0.8f, ColorPalette.GetStrokePaint(), false);
        DrawAsterisk(new SKPoint(0.4f, 0.4f), 0.8f, GetContrastColor());

        SKColor backgroundColor = new(255, 0, 0, 127);

        DrawDot(new SKPoint(0.7f, 0.7f), 0.6f, backgroundColor, false);
        DrawRing(new SKPoint(0.7f, 0.7f), 0.6f, SKColors.Red, 1f);
    }
}

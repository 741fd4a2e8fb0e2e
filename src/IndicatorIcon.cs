/*
 * Draws a contrast-coloured square covering most of the icon and a small red dot near its lower
 * left.
 */
using SkiaSharp;

internal sealed class IndicatorIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0f, 0f, 0.9f, 0.9f, GetContrastColor(), true, 1f);
        DrawDot(new SKPoint(0.2f, 0.7f), 0.2f, SKColors.Red, false);
    }
}

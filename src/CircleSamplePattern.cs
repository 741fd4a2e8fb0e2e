/*
 * Paints an icon of a red full circle, a dot, and a second full circle in the contrast color
 * placed higher than the first.
 */
using SkiaSharp;

internal sealed class CircleSamplePattern : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawArcStroke(SKColors.Red, 0.05f, -0.1f, 0.9f, 0.9f, 0f, 360f, 1f);
        DrawDot(new SKPoint(0.5f, 0.1f), 0.9f, ColorPalette.GetStrokePaint(), false);
        DrawArcStroke(GetContrastColor(), 0.05f, -0.35f, 0.9f, 0.9f, 0f, 360f, 0.5f);
    }
}

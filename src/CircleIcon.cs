/*
 * Paints one asterisk of size 0.9, centred at (0.5, 0.5), in the contrast color.
 */
using SkiaSharp;

internal sealed class CircleIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawAsterisk(new SKPoint(0.5f, 0.5f), 0.9f, GetContrastColor());
    }
}

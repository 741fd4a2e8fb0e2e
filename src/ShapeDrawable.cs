/*
 * Draws a rectangle from (0, 0) to (0.9, 0.9) in the contrast colour, then a red dot at (0.2, 0.2)
 * with size 0.2.
 */
using SkiaSharp;

internal sealed class ShapeDrawable : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(
            0.00f,  0.00f,
            0.90f,  0.90f,
            GetContrastColor(),
            true, 1.0f);
        DrawDot(new SKPoint(0.2f, 0.2f), 0.2f, SKColors.Red, false);
    }
}

/*
 * Paints an icon of two offset rectangles in the contrast color, one filled and one outlined.
 */
using SkiaSharp;

internal sealed class SwatchRenderer : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKColor color = GetContrastColor();
        DrawRectangle(0.2f, 0f, 0.6f, 0.8f, color, true, 2f);
        DrawRectangle(0f, 0.2f, 0.6f, 0.8f, color, false, 2f);
    }
}

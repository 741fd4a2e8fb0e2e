/*
 * Paints an icon in the contrast colour: two rectangles and two vertical lines at x 0.4 and 0.6,
 * then DrawTick(0, 0) last, on top.
 */
using SkiaSharp;

internal sealed class RectangleAndLineCanvas : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKColor c = GetContrastColor();

        DrawRectangle(0.1f, 0.1f, 0.8f, 0.2f, c, true,2);
        DrawRectangle(0.2f, 0.3f, 0.6f, 0.65f, c, true,2);
        DrawLine(0.4f, 0.5f, 0.4f, 0.8f, c, 2);
        DrawLine(0.6f, 0.5f, 0.6f, 0.8f, c, 2);
        DrawTick(0,0);
    }
}

/*
 * Paints a dark gray unit rectangle and a centered dot in the inverse contrast color.
 */
using SkiaSharp;

internal sealed class CanvasBackground : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0f, 0f, 1f, 1f, SKColors.DarkGray, false, 1f);
        DrawDot(new SKPoint(0.5f, 0.5f), 0.8f, GetInverseContrastColor(), false);
    }
}

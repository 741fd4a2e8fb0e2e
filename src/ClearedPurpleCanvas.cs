/*
 * Clears the canvas to the inverse contrast colour, then draws two purple lines meeting at (0.2,
 * 0.8) in an L.
 */
using SkiaSharp;

internal sealed class ClearedPurpleCanvas : IconDrawer
{
    protected override void OnPaintContent()
    {
        Canvas.Clear(GetInverseContrastColor());
        DrawLine(0.2f, 0.2f, 0.2f, 0.8f, SKColors.Purple, 2);
        DrawLine(0.8f, 0.8f, 0.2f, 0.8f, SKColors.Purple, 2);
    }
}

/*
 * Draws three lines of width 2 in the contrast color, all starting at (0.5, 0.9) and ending at
 * (0.7, 0.7), (0.3, 0.7) and (0.5, 0.3).
 */
using SkiaSharp;

internal sealed class FanIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        float width = 2f;
        SKColor color = GetContrastColor();
        DrawLine(0.5f, 0.9f, 0.7f, 0.7f, color, width);
        DrawLine(0.5f, 0.9f, 0.3f, 0.7f, color, width);
        DrawLine(0.5f, 0.9f, 0.5f, 0.3f, color, width);
    }
}

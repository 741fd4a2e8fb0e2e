/*
 * Draws three lines, width 2, in the contrast colour, all starting at (0.5, 0.1) and running to
 * three different end points.
 */
using FCore.globals;
using SkiaSharp;

internal sealed class GuideLinesOverlay : IconDrawer
{
    protected override void OnPaintContent()
    {
        float u = 2f;
        SKColor v = GetContrastColor();
        DrawLine(0.5f, 0.1f, 0.7f, 0.3f, v, u);
        DrawLine(0.5f, 0.1f, 0.3f, 0.3f, v, u);
        DrawLine(0.5f, 0.1f, 0.5f, 0.7f, v, u);
    }
}

/*
 * Draws the number 11 in the theme's accent fill color.
 */
using SkiaSharp;

internal sealed class LabelPattern : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawNumber(11, ThemeConfig.GetAccentFillColor());
    }
}

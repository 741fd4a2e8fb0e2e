/*
 * Draws two accent-coloured dots side by side at the same height, above a thick header-coloured
 * line along the bottom edge.
 */
using SkiaSharp;

class CirclePairShape : CanvasBase
{
    protected override void createView()
    {
        DrawDot(new SKPoint(0.3f,0.4f),0.4f,ThemeConfig.GetAccentFillColor(),false);
        DrawDot(new SKPoint(0.7f, 0.4f), 0.4f, ThemeConfig.GetAccentFillColor(), false);
        DrawLine(0, 0.95f, 1, 0.95f, ThemeConfig.GetHeaderFillColor(), 3);
    }
}

/*
 * Draws a 180-degree sector in the theme accent colour, then a saddle-brown oval over it.
 */
using SkiaSharp;

internal sealed class GaugeView : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawSector(ThemeConfig.GetAccentFillColor(), 0.1f, 0.1f, 0.8f, 0.8f, 0f, 180f, false, 1f);
        DrawFilledOval(SkiaSharp.SKColors.SaddleBrown, 0.1f, 0.35f, 0.8f, 0.3f);
    }
}

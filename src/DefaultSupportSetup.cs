/*
 * Draws an accent-coloured circle and a smaller foreground-coloured dot, both centred at (0.5,
 * 0.5).
 */
using FCore;
using SkiaSharp;

internal sealed class DefaultSupportSetup : CanvasBase
{
    protected override void DrawContent()
    {
        this.DrawCircle(new SKPoint(0.5f, 0.5f), 0.9f, ThemeConfig.GetAccentFillColor(), 2f);
        this.DrawDot(new SKPoint(0.5f, 0.5f), 0.25f, this.GetForegroundColor(), false);
    }
}

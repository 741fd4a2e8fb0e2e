/*
 * Draws two connectors in the border color between opposite diagonal corners, (0.325, 0.325) to
 * (0.725, 0.725) and (0.725, 0.325) to (0.325, 0.725), so they cross. It then draws two rings
 * centered at (0.5, 0.5): an accent ring with 0.7 and 4.5, then a foreground ring with 0.9 and
 * 0.5, which is drawn last.
 */
using SkiaSharp;

internal sealed class CircleArcDrawing : CanvasBase
{
    protected override void Draw()
    {
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetBorderFillColor(), new SKPoint(0.325f, 0.325f), new SKPoint(0.725f, 0.725f), 0.1f, 0.1f);
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetBorderFillColor(), new SKPoint(0.725f, 0.325f), new SKPoint(0.325f, 0.725f), 0.1f, 0.1f);
        DrawRing(new SKPoint(0.5f, 0.5f), 0.7f, ThemeConfig.GetAccentFillColor(), 4.5f);
        DrawRing(new SKPoint(0.5f, 0.5f), 0.9f, ForegroundColor(), 0.5f);
    }
}

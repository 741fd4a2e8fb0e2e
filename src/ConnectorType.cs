/*
 * Draws a connector icon: two header-coloured lines meet at the lower-left point, and
 * border-coloured dots mark the top, lower-left and lower-right endpoints.
 */
using SkiaSharp;

internal sealed class ConnectorType : CanvasBase
{
    protected override void OnDraw()
    {
        DrawLine(0.5f, 0.2f, 0.2f, 0.7f, ThemeConfig.GetHeaderFillColor(), 4f);
        DrawLine(0.8f, 0.7f, 0.2f, 0.7f, ThemeConfig.GetHeaderFillColor(), 4f);
        DrawDot(new SKPoint(0.5f, 0.2f), 0.4f, ThemeConfig.GetBorderFillColor(), false);
        DrawDot(new SKPoint(0.2f, 0.7f), 0.4f, ThemeConfig.GetBorderFillColor(), false);
        DrawDot(new SKPoint(0.8f, 0.7f), 0.4f, ThemeConfig.GetBorderFillColor(), false);
    }
}

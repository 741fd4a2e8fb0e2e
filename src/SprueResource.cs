/*
 * Draws three connectors in the same border and header colors and sizes. Each starts from its own
 * point, and all three end at (0.6, 0.4).
 */
using SkiaSharp;

internal sealed class SprueResource : CanvasBase
{
    protected override void DrawIcon()
    {
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.15f, 0.6f), new SKPoint(0.6f, 0.4f), 0.2f, 0.2f);
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.4f, 0.85f), new SKPoint(0.6f, 0.4f), 0.2f, 0.2f);
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.85f, 0.15f), new SKPoint(0.6f, 0.4f), 0.2f, 0.2f);
    }
}

/*
 * Draws four connectors, all with the same border and header fill colors and the same two trailing
 * 0.2 arguments, between point pairs whose coordinates lie between 0 and 1.
 */
using SkiaSharp;

internal sealed class CurveStyleSetup : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.15f, 0.6f), new SKPoint(0.3f, 0.3f), 0.2f, 0.2f);
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.4f, 0.85f), new SKPoint(0.7f, 0.7f), 0.2f, 0.2f);
        // This connector joins the end points of the two calls above it.
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.3f, 0.3f), new SKPoint(0.7f, 0.7f), 0.2f, 0.2f);
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.85f, 0.15f), new SKPoint(0.6f, 0.4f), 0.2f, 0.2f);
    }
}

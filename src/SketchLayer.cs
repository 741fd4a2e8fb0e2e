/*
 * Draws a theme-colored filled rectangle spanning x 0–1 and y 0–0.5, plus a 2-wide line at y 0.9.
 */
using SkiaSharp;

internal sealed class SketchLayer : CanvasBase
{
    protected override void Draw()
    {
        DrawPolygon(new SKPoint[] { 
            new SKPoint(0f, 0f), new SKPoint(0f, 0.5f), new SKPoint(1f, 0.5f), new SKPoint(1f, 0f)
         }, ThemeConfig.GetAccentFillColor(), false, "", 1f);
        DrawLine(0f, 0.9f, 0.9f, 0.9f, ThemeConfig.GetTableHeaderColor(), 2f);
    }
}

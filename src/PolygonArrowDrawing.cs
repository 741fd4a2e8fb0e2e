/*
 * Draws a four-point accent polygon and a check mark shifted by -0.2 on the first axis. It then
 * draws three red segments that all end at (0.95, 0.4): one level from 0.3 and two converging from
 * 0.25 and 0.55.
 */
using SkiaSharp;

internal sealed class PolygonArrowDrawing : CanvasBase
{
    protected override void Draw()
    {
        SKPoint[] points = new SKPoint[] { new SKPoint(0.1f, 0.1f), new SKPoint(0.6f, 0.1f), new SKPoint(0.5f, 0.7f), new SKPoint(0.1f, 0.8f) };
        DrawPolygon(points, ThemeConfig.GetAccentFillColor(), true, ResourceStrings.GetString(1582528879), 1f);
        DrawCheckMark(-0.2f, 0f);
        DrawLine(0.3f, 0.4f, 0.95f, 0.4f, SKColors.Red, 1.5f);
        DrawLine(0.75f, 0.25f, 0.95f, 0.4f, SKColors.Red, 1.5f);
        DrawLine(0.75f, 0.55f, 0.95f, 0.4f, SKColors.Red, 1.5f);
    }
}

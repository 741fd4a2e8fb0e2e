/*
 * Draws a fixed picture in unit coordinates: a triangle outline, a thick line, and two outlined
 * discs filled with the accent and selection colours.
 */
using SkiaSharp;

internal sealed class DemoShapes : CanvasBase
{
    protected override void OnDraw()
    {
        SKPoint[] points = new SKPoint[] { new SKPoint(0.6f, 0f), new SKPoint(1f, 0f), new SKPoint(1f, 0.4f) };
        DrawPolygon(points, GetLineColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawLine(0.9f, 0.1f, 0.5f, 0.5f, GetLineColor(), 4f);
        DrawDisc(new SKPoint(0.3f, 0.4f), 0.6f, ThemeConfig.GetAccentColor(), false);
        DrawCircle(new SKPoint(0.3f, 0.4f), 0.6f, GetLineColor());
        DrawDisc(new SKPoint(0.5f, 0.7f), 0.6f, ThemeConfig.GetSelectionColor(), false);
        DrawCircle(new SKPoint(0.5f, 0.7f), 0.6f, GetLineColor());
    }
}

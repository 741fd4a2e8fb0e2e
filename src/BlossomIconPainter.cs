/*
 * Draws a filled accent dot, a foreground ring with the same center (0.5, 0.5) and size 0.8, and a
 * foreground triangle reaching toward (0.05, 0.95).
 */
using SkiaSharp;

internal class BlossomIconPainter : CanvasBase
{
    protected override void DrawIcon()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.8f, ThemeConfig.GetAccentFillColor(), false);
        DrawRing(new SKPoint(0.5f, 0.5f), 0.8f, ForegroundColor(), OutlineStrokeWidth);

        DrawPolygon(new SKPoint[]
        {
        new SKPoint(0.45f, 0.5f),
        new SKPoint(0.45f, 0.9f),
        new SKPoint(0.05f, 0.95f)
    }, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
    }
}

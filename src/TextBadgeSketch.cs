/*
 * Draws a resource-string label, a rectangle near the bottom, and a triangle in the header fill
 * colour that also takes a resource string.
 */
using SkiaSharp;

internal sealed class TextBadgeSketch : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawLabel(ForegroundColor(), ResourceStrings.GetString(1582531355), 0f, 0f, 1f, false);
        DrawRectangle(0.1f, 0.8f, 0.8f, 0.1f, ForegroundColor(), false, 1f);
        DrawPolygon(new SKPoint[3]
        {
            new SKPoint(0.45f, 0.45f),
            new SKPoint(0.95f, 0.45f),
            new SKPoint(0.7f, 0.8f)
        }, ThemeConfig.GetHeaderFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
    }
}

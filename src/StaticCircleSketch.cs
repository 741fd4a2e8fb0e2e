/*
 * Draws an accent-filled dot inside a full 360-degree outline circle, with vertical and horizontal
 * lines crossing at the centre and two strokes from the left corners meeting there.
 */
using SkiaSharp;

internal sealed class StaticCircleSketch : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, ThemeConfig.GetAccentFillColor(), false);
        DrawArc(ForegroundColor(), 0.05f, 0.05f, 0.9f, 0.9f, 0f, 360f, OutlineStrokeWidth);
        DrawLine(0.5f, 0.1f, 0.5f, 0.9f, ForegroundColor(), OutlineStrokeWidth);
        DrawLine(0.1f, 0.5f, 0.9f, 0.5f, ForegroundColor(), OutlineStrokeWidth);
        DrawLine(0.2f, 0.2f, 0.5f, 0.5f, ForegroundColor(), OutlineStrokeWidth);
        DrawLine(0.2f, 0.8f, 0.5f, 0.5f, ForegroundColor(), OutlineStrokeWidth);
    }
}

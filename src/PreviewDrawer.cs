/*
 * Draws a fixed preview picture: a dashed rectangle outline from (0.1, 0.1) to (0.8, 0.7) in the
 * foreground colour, a white triangle and a short diagonal line.
 */
using SkiaSharp;

internal sealed class PreviewDrawer : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawDashedLine(0.1f, 0.1f, 0.8f, 0.1f, ForegroundColor(), OutlineStrokeWidth);
        DrawDashedLine(0.1f, 0.1f, 0.1f, 0.7f, ForegroundColor(), OutlineStrokeWidth);
        DrawDashedLine(0.8f, 0.1f, 0.8f, 0.7f, ForegroundColor(), OutlineStrokeWidth);
        DrawDashedLine(0.1f, 0.7f, 0.8f, 0.7f, ForegroundColor(), OutlineStrokeWidth);
        SKPoint[] points = new SKPoint[]
        {
            new SKPoint(0.4f, 0.4f),
            new SKPoint(0.9f, 0.6f),
            new SKPoint(0.6f, 0.9f)
        };

        // Drawing order matters here. The black line goes under the triangle, and the narrower
        // white line goes over both and stops at 0.95, so black stays visible along its sides and
        // past its end.
        DrawLine(0.7f, 0.7f, 1f, 1f, SKColors.Black, 3f);
        DrawPolygon(points, SKColors.White, true, ResourceStrings.GetString(1582528879), 1f);
        DrawLine(0.7f, 0.7f, 0.95f, 0.95f, SKColors.White, 2f);
    }
}

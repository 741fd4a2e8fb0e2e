/*
 * Draws a foreground rectangle from 0 to 0.9 and a red dot at (0.45, 0.45), the midpoint of that
 * rectangle.
 */
using SkiaSharp;

internal sealed class CenterPlacementStrategy : CanvasBase {
    protected override void DrawCanvas() {
        DrawRectangle(0f, 0f, 0.9f, 0.9f, ForegroundColor(), true, 1f);
        DrawDot(new SKPoint(0.45f, 0.45f), 0.2f, SKColors.Red, false);
    }
}

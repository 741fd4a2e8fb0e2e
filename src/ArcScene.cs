/*
 * Draws a ring at (0.5, 0.5) and two vertical strokes on x = 0.5, all in the foreground colour at
 * width 2.
 */
using SkiaSharp;


internal sealed class ArcScene : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawRing(new SKPoint(0.5f, 0.5f), 0.8f, ForegroundColor(), 2.0f);
        DrawLine(0.5f, 0.8f, 0.5f, 0.4f, ForegroundColor(), 2.0f);
        DrawLine(0.5f, 0.2f, 0.5f, 0.3f, ForegroundColor(), 2.0f);
    }
}

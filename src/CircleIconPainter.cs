/*
 * Paints a ring at (0.5, 0.5) in the foreground color, plus two lines from that point.
 */
using FCore.processors;
using SkiaSharp;

internal sealed class CircleIconPainter : CanvasBase
{
    protected sealed override void DrawCanvas()
    {
        SKColor color = ForegroundColor();
        DrawRing(new SKPoint(0.5f, 0.5f), 0.8f, color, 1.5f);
        // Both lines use the foreground color passed through OffsetColor with 70.
        DrawLine(0.5f, 0.5f, 0.5f, 0.25f, BitmapHelpers.OffsetColor(color, 70), 1.5f);
        DrawLine(0.5f, 0.5f, 0.7f, 0.65f, BitmapHelpers.OffsetColor(color, 70), 1.5f);
    }
}

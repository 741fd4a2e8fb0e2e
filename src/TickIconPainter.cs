/*
 * Paints three lines, 2 wide in the foreground color, from (0.5, 0.9): one up to (0.5, 0.3), two
 * out to (0.3, 0.7) and (0.7, 0.7).
 */
using FCore.processors;
using SkiaSharp;

internal sealed class TickIconPainter : CanvasBase
{
    protected sealed override void DrawCanvas()
    {
        float thickness = 2.0f;
        SKColor color = ForegroundColor();

        DrawLine(0.5f, 0.9f, 0.7f, 0.7f, color, thickness);
        DrawLine(0.5f, 0.9f, 0.3f, 0.7f, color, thickness);
        DrawLine(0.5f, 0.9f, 0.5f, 0.3f, color, thickness);
    }
}

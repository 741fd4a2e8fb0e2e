/*
 * Draws a fixed figure of two rectangles and two lines in the fore colour, all with width argument
 * 2, then zeroes the offset.
 */
using SkiaSharp;

internal sealed class DemoShapesLayer : CanvasBase
{
    protected override void DrawContent()
    {
        SKColor color = GetForeColor();
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.2f, color, true, 2f);
        DrawRectangle(0.2f, 0.3f, 0.6f, 0.65f, color, true, 2f);
        DrawLine(0.4f, 0.5f, 0.4f, 0.8f, color, 2f);
        DrawLine(0.6f, 0.5f, 0.6f, 0.8f, color, 2f);
        SetOffset(0f, 0f);
    }
}

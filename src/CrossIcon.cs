/*
 * Draws two lines and two rectangles using the SKColor copied before InverseColor runs, so that
 * call cannot alter it.
 */
using SkiaSharp;

internal sealed class CrossIcon : CanvasBase
{
    protected override void DrawCanvas()
    {
        SKColor color = this.ForegroundColor();

        InverseColor();

        DrawLine(0.3f, 0.4f, 0.3f, 0.2f, color, 2.0f);
        DrawLine(0.7f, 0.4f, 0.7f, 0.2f, color, 2.0f);
        DrawRectangle(0.2f, 0.4f, 0.6f, 0.2f, color, false, 1.0f);
        DrawRectangle(0.4f, 0.6f, 0.2f, 0.3f, color, false, 1.0f);
    }
}

/*
 * Draws, in the foreground color with 2-unit lines, an open-topped tray across the lower part and
 * an upward arrow above it whose shaft ends level with the tray's rims.
 */
using SkiaSharp;

internal sealed class LineSketchIcon : CanvasBase
{
    protected override void DrawCanvas()
    {
        var border_line_width = 2f;
        var color = ForegroundColor();
        DrawLine(0.1f, 0.6f, 0.1f, 0.9f, color, border_line_width);
        DrawLine(0.9f, 0.9f, 0.1f, 0.9f, color, border_line_width);
        DrawLine(0.9f, 0.9f, 0.9f, 0.6f, color, border_line_width);

        DrawLine(0.5f, 0.1f, 0.7f, 0.3f, color, border_line_width);
        DrawLine(0.5f, 0.1f, 0.3f, 0.3f, color, border_line_width);
        DrawLine(0.5f, 0.1f, 0.5f, 0.6f, color, border_line_width);
    }
}

/*
 * Draws two equal gray rectangles, one placed at (0.2,0) and one at (0,0.2), then a spinner.
 */
using SkiaSharp;

internal sealed class ShadedFramePattern : CanvasBase
{
    protected override void DrawCanvas()
    {
        SKColor fill = SKColors.Gray;
        DrawRectangle(0.2f, 0f, 0.6f, 0.8f, fill, true, 2f);
        DrawRectangle(0f, 0.2f, 0.6f, 0.8f, fill, false, 2f);
        DrawSpinner();
    }
}

/*
 * Renders a foreground rectangle spanning 0 to 0.9 and a red dot at (0.7, 0.7).
 */
using SkiaSharp;

internal sealed class AutoArrangeBottomRightPlacement : CanvasBase
{
    protected override void Render()
    {
        DrawRectangle(0f, 0f, 0.9f, 0.9f, ForegroundColor(), true, 1f);
        DrawDot(new SKPoint(0.7f, 0.7f), 0.2f, SKColors.Red, false);
    }
}

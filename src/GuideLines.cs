/*
 * Draws a fixed guide figure with CanvasBase helpers: an accent rectangle at the top, gray
 * slanted-then-vertical lines down both sides, and a thicker header-coloured bottom segment
 * between gray end pieces.
 */
using SkiaSharp;

sealed class GuideLines : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawRectangle(0.25f, 0f, 0.5f, 0.3f, ThemeConfig.GetAccentFillColor(), false, 1f);
        DrawLine(0.3f, 0.3f, 0.15f, 0.5f, SKColors.Gray, 3f);
        DrawLine(0.1f, 0.5f, 0.1f, 1f, SKColors.Gray, 3f);
        DrawLine(0.7f, 0.3f, 0.9f, 0.5f, SKColors.Gray, 3f);
        DrawLine(0.9f, 0.5f, 0.9f, 1f, SKColors.Gray, 3f);
        DrawLine(0f, 0.95f, 0.2f, 0.95f, SKColors.Gray, 3f);
        DrawLine(0.8f, 0.95f, 1f, 0.95f, SKColors.Gray, 3f);
        DrawLine(0.3f, 0.95f, 0.7f, 0.95f, ThemeConfig.GetHeaderFillColor(), 5f);
    }
}

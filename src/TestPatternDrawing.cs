/*
 * Draws a fixed pattern from outlined rectangles, line segments and one unfilled dot, in light
 * gray, gray, accent and two greens. All positions and sizes are fixed fractions, each outline
 * width is 1 and the green lines are 0.5.
 */
using SkiaSharp;

internal sealed class TestPatternDrawing : CanvasBase
{
    protected override void Draw()
    {
        ForegroundColor();
        DrawRectangle(0.2f, 0.1f, 0.6f, 0.6f, SKColors.LightGray, false, 1f);
        DrawLine(0.4f, 0.3f, 0.4f, 0.5f, ThemeConfig.GetAccentFillColor(), 1f);
        DrawLine(0.6f, 0.3f, 0.6f, 0.5f, ThemeConfig.GetAccentFillColor(), 1f);
        // These two calls swap the start and end x values 0.4 and 0.6 of the two segments before
        // them, so the two segments cross.
        DrawLine(0.4f, 0.3f, 0.6f, 0.45f, ThemeConfig.GetAccentFillColor(), 1f);
        DrawLine(0.6f, 0.3f, 0.4f, 0.45f, ThemeConfig.GetAccentFillColor(), 1f);
        DrawRectangle(0.25f, 0.65f, 0.5f, 0.1f, ThemeConfig.GetAccentFillColor(), false, 1f);
        DrawLine(0.25f, 0.6f, 0.25f, 0.7f, SKColors.Gray, 1f);
        DrawLine(0.75f, 0.6f, 0.75f, 0.7f, SKColors.Gray, 1f);
        DrawRectangle(0.35f, 0.15f, 0.3f, 0.15f, SKColors.Gray, false, 1f);
        DrawRectangle(0.25f, 0.25f, 0.5f, 0.05f, SKColors.Gray, false, 1f);
        DrawRectangle(0.2f, 0.7f, 0.6f, 0.25f, SKColors.Gray, false, 1f);
        DrawRectangle(0.3f, 0.7f, 0.4f, 0.2f, SKColors.LightGray, false, 1f);
        // Both green segments start at (0.5, 0.9), the same point where the final gray dot is
        // drawn.
        DrawLine(0.5f, 0.9f, 0.66f, 0.7f, SKColors.LightGreen, 0.5f);
        DrawLine(0.5f, 0.9f, 0.6f, 0.7f, SKColors.LimeGreen, 0.5f);
        DrawDot(new SKPoint(0.5f, 0.9f), 0.1f, SKColors.Gray, false);
    }
}

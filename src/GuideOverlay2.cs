/*
 * Draws five accent lines from x 0.15 to 1 at y 1, 0.82, 0.64, 0.46 and 0.28, then two red lines
 * crossing at (0.75, 0.25).
 */
using ast = SkiaSharp;

internal sealed class GuideOverlay2 : CanvasBase
{
    protected override void DrawCanvas()
    {
        for (int line = 0; line < 5; line++)
        {
            DrawLine(0.15f, 1f - line * 0.18f, 1f, 1f - line * 0.18f, ThemeConfig.GetAccentFillColor(), 2f);
        }
        DrawLine(0.75f, 0f, 0.75f, 0.5f, ast.SKColors.Red, 3f);
        DrawLine(0.5f, 0.25f, 1f, 0.25f, ast.SKColors.Red, 3f);
    }
}

/*
 * Paints a fixed icon. ForegroundColor() runs first, then rectangles, two short vertical lines and
 * one filled oval are drawn at constant positions and sizes. Only the two ThemeConfig fill colors
 * can vary between calls; every other shape uses a fixed gray tone.
 */
using SkiaSharp;

internal sealed class SupportIconPainter : CanvasBase
{
    protected override void DrawCanvas()
    {
        ForegroundColor();

        DrawRectangle(0.2f, 0.1f, 0.6f, 0.6f, SKColors.LightGray, false, 1f);
        DrawLine(0.25f, 0.6f, 0.25f, 0.7f, SKColors.Gray, 1f);
        DrawLine(0.75f, 0.6f, 0.75f, 0.7f, SKColors.Gray, 1f);
        DrawRectangle(0.35f, 0.15f, 0.3f, 0.2f, SKColors.Gray, false, 1f);
        DrawRectangle(0.4f, 0.2f, 0.1f, 0.15f, ThemeConfig.GetBorderFillColor(), false, 1f);
        DrawRectangle(0.5f, 0.2f, 0.1f, 0.15f, ThemeConfig.GetAccentFillColor(), false, 1f);
        DrawRectangle(0.4f, 0.55f, 0.3f, 0.15f, ThemeConfig.GetBorderFillColor(), false, 1f);
        DrawFilledOval(ThemeConfig.GetAccentFillColor(), 0.4f, 0.45f, 0.3f, 0.2f);
        DrawRectangle(0.2f, 0.7f, 0.6f, 0.25f, SKColors.Gray, false, 1f);
        DrawRectangle(0.4f, 0.75f, 0.2f, 0.1f, SKColors.LightGray, false, 1f);
    }

}

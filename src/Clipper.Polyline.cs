/*
 * Draws a fixed preview of line and rectangle styles in coordinates from 0 to 1, pairing theme
 * colours with gray ones, under a red centre line.
 */
using SkiaSharp;

internal sealed class LineStyleSetup : CanvasBase
{
    protected override void DrawContent()
    {
        DrawLine(0.2f, 0.2f, 0.2f, 1f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawLine(0.8f, 0.2f, 0.8f, 1f, SKColors.Gray, 2f);

        DrawLine(0f, 0.95f, 0.33f, 0.95f, ThemeConfig.GetHeaderFillColor(), 3f);
        DrawLine(0.6f, 0.95f, 0.95f, 0.95f, SKColors.Gray, 3f);

        DrawRectangle(0f, 0f, 1f, 0.4f, ThemeConfig.GetAccentFillColor(), false, 1f);
        DrawRectangle(0.5f, 0f, 1f, 0.4f, SKColors.LightGray, false, 1f);

        DrawLine(0.5f, 0f, 0.5f, 1f, SKColors.Red, 2f);
    }
}

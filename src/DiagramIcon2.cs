/*
 * Draws a fixed icon with all coordinates between 0 and 1: a filled band across y 0 to 0.5, a
 * vertical stroke at x 0.35, a base stroke near y 0.95, and four dark-red strokes.
 */
using SkiaSharp;

internal sealed class DiagramIcon2 : CanvasBase
{
    protected override void OnDraw()
    {
        DrawPolygon(new SKPoint[4]
        {
            new SKPoint(0f, 0f),
            new SKPoint(0f, 0.5f),
            new SKPoint(1f, 0.5f),
            new SKPoint(1f, 0f)
        }, ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawLine(0.35f, 0.5f, 0.35f, 1f, ThemeConfig.GetBorderFillColor(), 3f);
        DrawLine(0f, 0.95f, 0.7f, 0.95f, ThemeConfig.GetHeaderFillColor(), 3f);
        // Each dark-red stroke is 0.3 long and sits 0.1 further right for each 0.2 step down in y,
        // forming a staircase.
        DrawLine(0.2f, 0.7f, 0.5f, 0.7f, SKColors.DarkRed, 2f);
        DrawLine(0.3f, 0.5f, 0.6f, 0.5f, SKColors.DarkRed, 2f);
        DrawLine(0.4f, 0.3f, 0.7f, 0.3f, SKColors.DarkRed, 2f);
        DrawLine(0.5f, 0.1f, 0.8f, 0.1f, SKColors.DarkRed, 2f);
    }
}

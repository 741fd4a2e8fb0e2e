/*
 * Draws a fixed icon from three short accent lines on the left at heights 0.3, 0.5 and 0.7, an
 * accent circle with a foreground ring centred at (0.8, 0.5), and two right-pointing triangles,
 * the smaller one inside the larger.
 */
using SkiaSharp;

internal sealed class GuideOverlay : CanvasBase
{
    protected override void DrawContent()
    {
        // Line width shared by the three lines.
        float f_1 = 2f;
        DrawLine(0f, 0.3f, 0.3f, 0.3f, ThemeConfig.GetAccentFillColor(), f_1);
        DrawLine(0f, 0.5f, 0.3f, 0.5f, ThemeConfig.GetAccentFillColor(), f_1);
        DrawLine(0f, 0.7f, 0.3f, 0.7f, ThemeConfig.GetAccentFillColor(), f_1);
        DrawCircle(new SKPoint(0.8f, 0.5f), 0.6f, ThemeConfig.GetAccentFillColor(), false);
        DrawRing(new SKPoint(0.8f, 0.5f), 0.6f, GetForegroundColor());
        DrawPolygon(new SKPoint[3]
        {
            new SKPoint(0.25f, 0.25f),
            new SKPoint(0.25f, 0.75f),
            new SKPoint(0.75f, 0.5f)
        }, GetBackgroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawPolygon(new SKPoint[3]
        {
            new SKPoint(0.35f, 0.35f),
            new SKPoint(0.35f, 0.66f),
            new SKPoint(0.65f, 0.5f)
        }, GetForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
        return;
    }
}

/*
 * Paints an icon from an accent-filled triangle in the top-right corner, a border-colored dot near
 * the center, and a connector running from (0.75, 0.25) to (0.25, 0.75).
 */
using SkiaSharp;

internal sealed class WedgeIcon : CanvasBase
{
    protected override void Draw()
    {
        DrawPolygon(new SKPoint[]
        {
            new SKPoint(0.55f, 0f),
            new SKPoint(1f, 0f),
            new SKPoint(1f, 0.45f)
        }, ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawDot(new SKPoint(0.47f, 0.47f), 0.5f, ThemeConfig.GetBorderFillColor(), false);
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.75f, 0.25f), new SKPoint(0.25f, 0.75f), 0.3f, 0.3f);
    }
}

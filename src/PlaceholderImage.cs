/*
 * Draws a placeholder icon: vertical border-coloured lines whose start points step up and then
 * down, a four-point accent polygon and a base line.
 */
using SkiaSharp;

internal sealed class PlaceholderImage : CanvasBase
{
    protected override void DrawCanvas()
    {
        float lightColor = 0.2f;
        for (float i = 0.1f; i < 0.7f; i += 0.1f)
        {
            DrawLine(i, lightColor, i, 0.95f, ThemeConfig.GetBorderFillColor(), 1f);
            lightColor += 0.1f;
        }

        lightColor = 0.6f;
        // From x 0.7 the start y falls back from 0.6, so these lines lengthen again.
        for (var i = 0.7f; i < 1f; i += 0.1f)
        {
            DrawLine(i, lightColor, i, 0.95f, ThemeConfig.GetBorderFillColor(), 1f);
            lightColor -= 0.1f;
        }

        var points = new SKPoint[]
        {
            new SKPoint(0.05f, 0.2f), new SKPoint(0.6f, 0.8f), new SKPoint(0.95f, 0.4f), new SKPoint(0.2f, 0.05f)
        };

        DrawPolygon(points, ThemeConfig.GetAccentColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawLine(0.05f, 0.95f, 0.95f, 0.95f, ThemeConfig.GetTableHeaderColor(), 1f);
    }
}

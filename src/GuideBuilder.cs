/*
 * Draws a fixed gray figure: two DrawArc calls that differ only in the fifth argument (75 versus
 * 255, which are 180 apart), and two three-point polygons that mirror each other through the point
 * (0.5, 0.5).
 */
using SkiaSharp;

internal sealed class GuideBuilder : CanvasBase
{

    protected override void DrawCanvas()
    {
        SkiaSharp.SKColor color = SkiaSharp.SKColors.Gray;

        DrawArc(color, 0.2f, 0.2f, 0.6f, 0.6f, 75.0f, 105.0f, 2.0f);
        DrawArc(color, 0.2f, 0.2f, 0.6f, 0.6f, 255.0f, 105.0f, 2.0f);

        DrawPolygon(new[] {
        new SkiaSharp.SKPoint(0.0f, 0.5f),
        new SkiaSharp.SKPoint(0.4f, 0.5f),
        new SkiaSharp.SKPoint(0.2f, 0.2f),
    }, color, false, ResourceStrings.GetString(1582508818), 1f);

        DrawPolygon(new[] {
        new SkiaSharp.SKPoint(0.6f, 0.5f),
        new SkiaSharp.SKPoint(1.0f, 0.5f),
        new SkiaSharp.SKPoint(0.8f, 0.8f),
    }, color, false, ResourceStrings.GetString(1582508818), 1f);
    }
}

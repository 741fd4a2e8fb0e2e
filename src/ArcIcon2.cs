/*
 * Draws an icon on a 0–1 grid: a foreground-coloured arc sweeping 270 degrees from -90, and a
 * header-coloured triangle reaching left past 0.
 */
using SkiaSharp;

internal sealed class ArcIcon2 : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawArc(ForegroundColor(), 0.15f, 0.15f, 0.7f, 0.7f, -90f, 270f, 2f);

        DrawPolygon(new SKPoint[]
            {
                new SKPoint(-0.1f, 0.5f), new SKPoint(0.4f, 0.5f), new SKPoint(0.15f, 0.15f)
            }, ThemeConfig.GetHeaderFillColor(),
            false,
            ResourceStrings.GetString(1582508818),
            1f);
    }
}

/// <summary>
/// Icon of placing supports along a polyline: a zig-zag line with a dot on each corner.
/// </summary>
internal sealed class LineSupportPlacer : CanvasBase
{
    protected override void OnDraw()
    {
        SkiaSharp.SKPoint[] points =
        {
            new SkiaSharp.SKPoint(0.1f, 0.8f),
            new SkiaSharp.SKPoint(0.4f, 0.3f),
            new SkiaSharp.SKPoint(0.65f, 0.7f),
            new SkiaSharp.SKPoint(0.9f, 0.2f)
        };
        DrawOutline(points, ForegroundColor(), 1.5f);
        foreach (SkiaSharp.SKPoint point in points)
        {
            DrawDot(point, 0.15f, HighlightColor(), false);
        }
    }
}

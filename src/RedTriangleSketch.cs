/// <summary>
/// Paints a red polyline through (0.1, 0.1), (0.9, 0.9) and (0.1, 0.95), then draws chevrons over
/// it.
/// </summary>
internal class RedTriangleSketch : IconDrawer
{
    protected override void OnPaintContent()
    {
        SkiaSharp.SKPoint[] points = new SkiaSharp.SKPoint[]
        {
            new SkiaSharp.SKPoint(0.1f, 0.1f),
            new SkiaSharp.SKPoint(0.9f, 0.9f),
            new SkiaSharp.SKPoint(0.1f, 0.95f)
        };
        DrawPolyline(points, SkiaSharp.SKColors.Red, 2);
        DrawChevrons();
        return;
    }
}

/// <summary>
/// Paints an icon: a triangle through (0.1, 0.1), (0.8, 0.1) and (0.1, 0.7) in the stroke color,
/// followed by a tick at (0, 0).
/// </summary>
internal sealed class TrianglePreset : IconDrawer
{
    protected override void OnPaintContent()
    {
        var points = new[]
        {
            new SkiaSharp.SKPoint(0.1f, 0.1f),
            new SkiaSharp.SKPoint(0.8f, 0.1f), new SkiaSharp.SKPoint(0.1f, 0.7f)
        };
        DrawPolygon(points, ColorPalette.GetStrokeColor(), true, EncodedStringTable.LookupString(-2032477356), 1f);
        DrawTick(0f, 0f);
    }
}

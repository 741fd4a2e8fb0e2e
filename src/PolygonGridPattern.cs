/// <summary>
/// Paints a page-shaped icon: a polygon with its top-right corner cut on a diagonal, two lines
/// marking a fold at that corner, and four evenly spaced horizontal lines across the middle.
/// </summary>
internal sealed class PolygonGridPattern : IconDrawer
{

    protected override void OnPaintContent()
    {

        var points = new SkiaSharp.SKPoint[] {
            new SkiaSharp.SKPoint(0.1f, 0.0f),
            new SkiaSharp.SKPoint(0.1f, 1.0f),
            new SkiaSharp.SKPoint(0.9f, 1.0f),
            new SkiaSharp.SKPoint(0.9f, 0.30f),
            new SkiaSharp.SKPoint(0.6f, 0.0f)};
        // The polygon is drawn first, so the lines that follow are painted over it.
        DrawPolygon(points, GetInverseContrastColor(), true, EncodedStringTable.LookupString(-2032477356), 1f);
        DrawLine(0.6f, 0.0f, 0.6f, 0.3f, GetContrastColor(), OutlineWidth);
        DrawLine(0.6f, 0.3f, 0.9f, 0.3f, GetContrastColor(), OutlineWidth);

        DrawLine(0.3f, 0.4f, 0.7f, 0.4f, GetContrastColor(), OutlineWidth);
        DrawLine(0.3f, 0.5f, 0.7f, 0.5f, GetContrastColor(), OutlineWidth);
        DrawLine(0.3f, 0.6f, 0.7f, 0.6f, GetContrastColor(), OutlineWidth);
        DrawLine(0.3f, 0.7f, 0.7f, 0.7f, GetContrastColor(), OutlineWidth);
    }
}

/// <summary>
/// Draws the sprue ring icon as three four-point diamonds in unit coordinates, stacked with
/// vertical offsets of 0.4, 0.2 and 0.0. The bottom diamond is drawn first in the contrast color
/// offset by 130, the middle one in the color offset by 65, and the top one last in the plain
/// contrast color.
/// </summary>
internal sealed class SprueRingIconRenderer : IconDrawer
{
    protected override void OnPaintContent()
    {
        var col = GetContrastColor();

        var p1 = new SkiaSharp.SKPoint[] {
            new SkiaSharp.SKPoint(0.5f, 0.4f),
            new SkiaSharp.SKPoint(0.05f, 0.65f),
            new SkiaSharp.SKPoint(0.5f, 0.9f),
            new SkiaSharp.SKPoint(0.95f, 0.65f)
        };

        DrawPolygon(p1, DrawingHelpers.OffsetChannels(col, 130), false, EncodedStringTable.LookupString(-2032505798), 1f);

        var p2 = new SkiaSharp.SKPoint[] {
            new SkiaSharp.SKPoint(0.5f, 0.2f),
            new SkiaSharp.SKPoint(0.05f, 0.45f),
            new SkiaSharp.SKPoint(0.5f, 0.7f),
            new SkiaSharp.SKPoint(0.95f, 0.45f)
        };

        DrawPolygon(p2, DrawingHelpers.OffsetChannels(col, 65), false, EncodedStringTable.LookupString(-2032505798), 1f);

        var p3 = new SkiaSharp.SKPoint[] {
            new SkiaSharp.SKPoint(0.5f, 0.0f),
            new SkiaSharp.SKPoint(0.05f, 0.25f),
            new SkiaSharp.SKPoint(0.5f, 0.5f),
            new SkiaSharp.SKPoint(0.95f, 0.25f)
        };

        DrawPolygon(p3, col, false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

/// <summary>
/// Paints a demo icon in layers, with later calls drawing over earlier ones. A gray rectangle comes
/// first, followed by two polygons in the stroke paint: a slanted four-point bar and a corner
/// triangle at the top right. An outlined rectangle in the inverse contrast color then starts at x
/// = -0.1, past the icon's left edge. A text string in the contrast color is drawn last.
/// </summary>
internal class DemoSketch : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0.2f, 0.2f, 0.6f, 0.6f, SkiaSharp.SKColors.Gray, true, 1);
        SkiaSharp.SKPoint[] points = new SkiaSharp.SKPoint[]
        {
            new SkiaSharp.SKPoint(0.9f, 0.0f),
            new SkiaSharp.SKPoint(1.0f, 0.1f),
            new SkiaSharp.SKPoint(0.5f, 0.6f),
            new SkiaSharp.SKPoint(0.4f, 0.5f),
        };
        SkiaSharp.SKPoint[] points2 = new SkiaSharp.SKPoint[]
        {
            new SkiaSharp.SKPoint(0.5f, 0.0f),
            new SkiaSharp.SKPoint(1.0f, 0.0f),
            new SkiaSharp.SKPoint(1.0f, 0.5f)
        };
        DrawPolygon(points, ColorPalette.GetStrokePaint(), false, "f6f55eea-89b6-4235-8852-ba98c2902bb2", 1);
        DrawPolygon(points2, ColorPalette.GetStrokePaint(), false, "f6f55eea-89b6-4235-8852-ba98c2902bb2", 1);
        DrawRectangle(-0.1f, 0.4f, 1.2f, 0.6f, GetInverseContrastColor(), false, 1.0f);
        DrawText(GetContrastColor(), "69db2f44-5a95-43a5-9def-3137a4a8b490", 0, 0.4f, 1.0f, false);
        return;
    }
}

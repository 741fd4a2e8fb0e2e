/// <summary>
/// Draws a fixed sample picture: four dots at fractional positions, three in the accent fill color
/// and one in the table border color, then two nested right-pointing triangles.
/// </summary>
class SampleShapeLayout : CanvasBase
{

    protected override void DrawCanvas()
    {
        DrawDot(new SkiaSharp.SKPoint(0.2f, 0.3f), 0.35f, ThemeConfig.GetAccentFillColor(), true);
        DrawDot(new SkiaSharp.SKPoint(0.2f, 0.7f), 0.35f, ThemeConfig.GetTableBorderColor(), true);
        DrawDot(new SkiaSharp.SKPoint(0.8f, 0.7f), 0.35f, ThemeConfig.GetAccentFillColor(), true);
        DrawDot(new SkiaSharp.SKPoint(0.8f, 0.5f), 0.35f, ThemeConfig.GetAccentFillColor(), true);

        // The larger triangle is drawn first in the inverse color, so the smaller one in the
        // foreground color is painted over it.
        DrawPolygon(new SkiaSharp.SKPoint[] { new SkiaSharp.SKPoint(0.25f, 0.25f), new SkiaSharp.SKPoint(0.25f, 0.75f), new SkiaSharp.SKPoint(0.75f, 0.5f) }, InverseColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawPolygon(new SkiaSharp.SKPoint[] { new SkiaSharp.SKPoint(0.35f, 0.35f), new SkiaSharp.SKPoint(0.35f, 0.66f), new SkiaSharp.SKPoint(0.65f, 0.5f) }, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);

    }
}

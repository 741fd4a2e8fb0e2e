/// <summary>
/// Paints a three-point triangle near the top and a dot at the center in the contrast color, then
/// an arc spanning 90 degrees in the inverse contrast color.
/// </summary>
internal sealed class TriangleMarkerScene : IconDrawer
{
    protected override void OnPaintContent()
    {
        SkiaSharp.SKColor color = this.GetContrastColor();
        SkiaSharp.SKPoint[] points = new SkiaSharp.SKPoint[3]
        {
            new SkiaSharp.SKPoint(0.5f, 0f),
            new SkiaSharp.SKPoint(0.3f, 0.3f),
            new SkiaSharp.SKPoint(0.7f, 0.3f)
        };
        this.DrawPolygon(points, color, false, EncodedStringTable.LookupString(-2032505798), 1f);
        this.DrawDot(new SkiaSharp.SKPoint(0.5f, 0.5f), 0.6f, color, false);
        this.DrawArcStroke(this.GetInverseContrastColor(), 0.3f, 0.3f, 0.4f, 0.4f, 90f, 90f, 1f);
    }
}

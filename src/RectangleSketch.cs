/// <summary>
/// Draws a square icon with corners at 0.2 and 0.8 on both axes, in the contrast color.
/// </summary>
internal sealed class RectangleSketch : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawPolygon(new SkiaSharp.SKPoint[]{new SkiaSharp.SKPoint(0.2f, 0.2f), new SkiaSharp.SKPoint(0.8f, 0.2f), new SkiaSharp.SKPoint(0.8f, 0.8f), new SkiaSharp.SKPoint(0.2f, 0.8f)}, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

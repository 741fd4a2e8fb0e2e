/// <summary>
/// Paints a narrow strip along the left edge, x from 0 to 0.2 over the full 0 to 1 height, then
/// three arrows that leave the strip and come back to it.
/// </summary>
internal sealed class CornerSupportShape : IconDrawer
{
    protected override void OnPaintContent()
    {
        SkiaSharp.SKPoint[] pts = new SkiaSharp.SKPoint[] {
           new SkiaSharp.SKPoint(0f,0f),
           new SkiaSharp.SKPoint(0.2f,0f),
           new SkiaSharp.SKPoint(0.2f,1f),
           new SkiaSharp.SKPoint(0f,1f)
        };

        DrawPolygon(pts, ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798), 1f);

        // The arrows chain end to start: (0.2,0.2) to (0.6,0.4), down to (0.6,0.8), then back to
        // (0.2,0.8) on the strip's right edge. Together they form one open loop, and all three
        // share the same palette colors and sizes.
        DrawArrow(ColorPalette.GetArrowColor(), ColorPalette.GetArrowOutlineColor(), new SkiaSharp.SKPoint(0.2f, 0.2f), new SkiaSharp.SKPoint(0.6f, 0.4f), 0.2f, 0.2f);
        DrawArrow(ColorPalette.GetArrowColor(), ColorPalette.GetArrowOutlineColor(), new SkiaSharp.SKPoint(0.6f, 0.4f), new SkiaSharp.SKPoint(0.6f, 0.8f), 0.2f, 0.2f);
        DrawArrow(ColorPalette.GetArrowColor(), ColorPalette.GetArrowOutlineColor(), new SkiaSharp.SKPoint(0.6f, 0.8f), new SkiaSharp.SKPoint(0.2f, 0.8f), 0.2f, 0.2f);
    }
}

/*
 * Paints an icon as two concentric rings: a thick stroke ring inside a thinner contrast ring.
 */
using SkiaSharp;

internal sealed class SphereIconDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRing(new SKPoint(0.5f, 0.5f), 0.7f, ColorPalette.GetStrokePaint(), 4.5f);
        DrawRing(new SKPoint(0.5f, 0.5f), 0.9f, GetContrastColor(), 0.5f);
    }
}

/*
 * Paints a light gray block over heights 0 to 0.5, a thick gray line bending at (0.35, 0.5) down
 * to the bottom, and a contrast-colored line near the bottom edge.
 */
using SkiaSharp;

internal sealed class LatticeIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[4]
        {
            new SKPoint(0f, 0f),
            new SKPoint(0f, 0.5f),
            new SKPoint(1f, 0.5f),
            new SKPoint(1f, 0f)
        }, SKColors.LightGray, false, EncodedStringTable.LookupString(-2032505798), 1f);
        DrawLine(0.7f, 0.1f, 0.35f, 0.5f, SKColors.Gray, 3f);
        DrawLine(0.35f, 0.5f, 0.35f, 1f, SKColors.Gray, 3f);
        DrawLine(0f, 0.95f, 0.7f, 0.95f, GetContrastColor(), 3f);
    }
}

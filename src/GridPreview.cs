/*
 * Paints a small icon through IconDrawer's helpers: a light-gray four-point polygon over the band
 * from y 0 to 0.5, four short gray strokes each shifted right by 0.1 and up by 0.2, and a thicker
 * baseline near the bottom.
 */
using SkiaSharp;

internal sealed class GridPreview : IconDrawer
{
    protected override void OnPaintContent()
    {
        // The polygon takes the same style arguments that TrianglePreview passes to DrawPolygon,
        // differing only in color.
        DrawPolygon(new SKPoint[]
        {
            new SKPoint(0f, 0f),
            new SKPoint(0f, 0.5f),
            new SKPoint(1f, 0.5f),
            new SKPoint(1f, 0f),
        }, SKColors.LightGray, false, "200, 40", 1f);

        DrawLine(0.2f, 0.7f, 0.5f, 0.7f, SKColors.Gray, 2f);
        DrawLine(0.3f, 0.5f, 0.6f, 0.5f, SKColors.Gray, 2f);
        DrawLine(0.4f, 0.3f, 0.7f, 0.3f, SKColors.Gray, 2f);
        DrawLine(0.5f, 0.1f, 0.8f, 0.1f, SKColors.Gray, 2f);
        // The baseline uses GetContrastColor instead of a fixed gray, so its color follows
        // whatever that returns, and at width 3 it is the heaviest stroke.
        DrawLine(0f, 0.95f, 0.7f, 0.95f, GetContrastColor(), 3f);
    }
}

/*
 * Paints a gray dot grid with a filled triangle and a diagonal stroke running to the (1, 1)
 * corner.
 */
using SkiaSharp;

internal sealed class TriangleIcon : IconDrawer {
    protected override void OnPaintContent() {
        DrawDotGrid(SKColors.Gray, OutlineWidth);
        SKPoint[] points = new[] { new SKPoint(0.4f, 0.4f), new SKPoint(0.9f, 0.6f), new SKPoint(0.6f, 0.9f) };
        DrawLine(0.7f, 0.7f, 1f, 1f, SKColors.Gray, 3f);
        DrawPolygon(points, GetInverseContrastColor(), true, EncodedStringTable.LookupString(-2032477356), 1f);
        // Drawn last and thinner, over the gray 3-wide line, so a gray edge shows around it.
        DrawLine(0.7f, 0.7f, 0.95f, 0.95f, GetInverseContrastColor(), 2f);
    }
}

/*
 * Draws one green triangle with vertices at (0.5, 0.1), (0.9, 0.9) and (0.1, 0.9), using the same
 * style string as DiagramIcon's triangles.
 */
using SkiaSharp;

internal sealed class TriangleIcon2 : CanvasBase
{
    protected override void DrawCanvas()
    {
        SKPoint[] points = new SKPoint[] {
            new SKPoint(0.5f, 0.1f),
            new SKPoint(0.9f, 0.9f),
            new SKPoint(0.1f, 0.9f) };

        DrawPolygon(points, SKColors.Green, false, ResourceStrings.GetString(1582508818), 1f);
    }
}

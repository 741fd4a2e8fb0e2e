/*
 * Draws a red rectangle and a red outlined triangle whose tip is at (0.5, 0.5) and whose right
 * edge runs at x 0.9 from y 0.2 to 0.8.
 */
using System.Linq;
using SkiaSharp;

internal sealed class TriangleSampleDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKColor col = SKColors.Red;
        DrawRectangle(0.1f, 0.2f, 0.5f, 0.6f, col, false, 1f);
        SKPoint[] vertices = new SKPoint[3]
        {
            new SKPoint(0.5f, 0.5f),
            new SKPoint(0.9f, 0.8f),
            new SKPoint(0.9f, 0.2f)
        };
        DrawPolygon(vertices.ToArray(), col, false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

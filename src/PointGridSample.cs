/*
 * Paints an icon of a square outline over a grid of red dots, in coordinates from 0 to 1.
 */
using System.Linq;
using SkiaSharp;

sealed class PointGridSample : IconDrawer
{
    protected override void OnPaintContent()
    {
        // 1) convex quad
        var bx = new[] {
            new SKPoint(0.1f,0.1f),
            new SKPoint(0.9f,0.1f),
            new SKPoint(0.9f,0.9f),
            new SKPoint(0.1f,0.9f)
    };
        DrawPolygon(bx.ToArray(), ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798), 1f);

        // 2) red dots on a 3x3 grid
        var color = SKColors.Red;
        // x and y each take 0.2, 0.5 and 0.8; the next step, 1.1, fails the test, which gives 9
        // dots.
        for (float x = 0.2f; x < 0.9f; x += 0.3f)
            for (float y = 0.2f; y < 0.9f; y += 0.3f)
                DrawDot(new SKPoint(x, y), 0.2f, color, false);
    }
}

/*
 * Paints an icon in 0-to-1 coordinates: an outline through three points along the right and bottom
 * edges, then six red dots.
 */
using SkiaSharp;
using System.Linq;

internal sealed class TestShapesDrawer : IconDrawer
{
    protected override void OnPaintContent()
    {
        var array = new[]
        {
                new SKPoint(0.9f, 0.1f),
                new SKPoint(0.9f, 0.9f),
                new SKPoint(0.1f, 0.9f)
        };

        DrawPolygon(array.ToArray(), ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798), 1);

        SKColor none = SKColors.Red;

        // Five dots follow the bottom edge and the right edge, meeting at the corner (0.85, 0.85);
        // the sixth sits near the centre at (0.55, 0.55).
        new[]
        {
            new SKPoint(0.15f, 0.85f),
            new SKPoint(0.45f, 0.85f),
            new SKPoint(0.85f, 0.85f),
            new SKPoint(0.85f, 0.45f),
            new SKPoint(0.85f, 0.15f),
            new SKPoint(0.55f, 0.55f)
        }.ToList().ForEach(a =>
        {
            DrawDot(a, 0.2f, none, false);
        });
    }
}

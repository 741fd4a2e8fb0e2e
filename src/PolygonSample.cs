/*
 * Paints the outline of a square inset 0.1 from each edge of a unit square, passing a string from
 * the encoded table with it. It then paints four red dots at fixed positions in unit coordinates.
 */
using System.Linq;

internal sealed class PolygonSample : IconDrawer {
    protected override void OnPaintContent() {
        SkiaSharp.SKPoint[] r = [
                new(0.10f, 0.10f),
                new(0.90f, 0.10f),
                new(0.90f, 0.90f),
                new(0.10f, 0.90f)
            ];
        // ToArray copies the already built array before DrawPolygon receives it.
        DrawPolygon(r.ToArray<SkiaSharp.SKPoint>(), ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798), 1f);

        SkiaSharp.SKColor c = SkiaSharp.SKColors.Red;
        foreach (SkiaSharp.SKPoint o in new SkiaSharp.SKPoint[]
            {
                new (0.15f, 0.35f),
                new (0.65f, 0.15f),
                new (0.35f, 0.65f),
                new (0.85f, 0.75f)
            }
        ) {
            DrawDot(o, 0.2f, c, false);
        }
    }
}

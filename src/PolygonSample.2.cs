/*
 * Builds two point lists, a triangle and a four-point shape, and passes each to akfe with a theme
 * colour. It then passes two vertical segments to akft in the table border colour darkened by an
 * offset of -30.
 */
using SkiaSharp;

internal sealed class PolygonSample : CanvasBase {
    protected override void __n48766b38cd5f3c43dec8519c() {
        SKPoint[] p1 = {
            new SKPoint(
                0,
                0
                ),
            new SKPoint(
                1,
                0
                ),
            new SKPoint(
                0,
                .3F
                )
        };
        // The shape's left edge is at x 0 from y 0.35 to 0.95 and its right edge is at x 0.9, so
        // it starts just above the triangle's left tip at y 0.3.
        SKPoint[] p2 = {
            new SKPoint(
                .0F,
                .35F
                ),
            new SKPoint(
                .9F,
                .05F
                ),
            new SKPoint(
                .9F,
                .65F
                ),
            new SKPoint(
                .0F,
                .95F
                )
        };

        // Both shapes get the same resource string and trailing 1 and differ only in points and
        // colour. The triangle goes first.
        akfe(
            p1,
            ThemeConfig.GetAccentColor(),
            false,
            ResourceStrings.GetString(1582508818),
            1
            );
        akfe(
            p2,
            ThemeConfig.GetTableBorderColor(),
            false,
            ResourceStrings.GetString(1582508818),
            1
            );
        // Each segment keeps x fixed, at 0.3 and 0.6, so both are vertical.
        akft(
            .3f,
            .3f,
            .3f,
            .9f,
            BitmapHelpers.OffsetColorBy(
                ThemeConfig.GetTableBorderColor(),
                -30
                ),
            2
            );
        akft(
            .6f,
            .2f,
            .6f,
            .8f,
            BitmapHelpers.OffsetColorBy(
                ThemeConfig.GetTableBorderColor(),
                -30
                ),
            2
            );
    }
}

/*
 * Paints an icon made of a triangle with corners at (0.1, 0.1), (0.8, 0.1) and (0.1, 0.8) and a
 * dot at (0.9, 0.9), both in the palette's icon colour.
 */
using SkiaSharp;

internal sealed class PathIconPainter : IconDrawer {
    protected override void OnPaintContent(){
        this.DrawPolygon(
            new SKPoint[]{
                new SKPoint(
                    0.1f,
                    0.1f
                ),
                new SKPoint(
                    0.8f,
                    0.1f
                ),
                new SKPoint(
                    0.1f,
                    0.8f
                )
            },
            ColorPalette.GetIconColor(),
            false,
            "button area",
            1f
        );
        this.DrawDot(
            new SKPoint(
                0.9f,
                0.9f
            ),
            0.8f,
            ColorPalette.GetIconColor(),
            false
        );
    }
}

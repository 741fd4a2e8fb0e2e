/*
 * Draws four horizontal lines at y 0.2, 0.4, 0.6 and 0.8, with the third dashed and gray. It then
 * draws two red diagonals that form an X between 0.05 and 0.45.
 */
using SkiaSharp;

internal sealed class GridPainter : IconDrawer
{
    protected override void OnPaintContent()
    {
        float th = 2f;
        this.DrawLine(0f, 0.2f, 0.9f, 0.2f, ColorPalette.GetStrokePaint(), th);
        this.DrawLine(0f, 0.4f, 0.9f, 0.4f, ColorPalette.GetStrokePaint(), th);
        this.DrawDashedLine(0f, 0.6f, 0.9f, 0.6f, SkiaSharp.SKColors.Gray, th);
        this.DrawLine(0f, 0.8f, 0.9f, 0.8f, ColorPalette.GetStrokePaint(), th);
        this.DrawLine(0.05f, 0.05f, 0.45000002f, 0.45000002f, SkiaSharp.SKColors.Red, 2f);
        this.DrawLine(0.45000002f, 0.05f, 0.05f, 0.45000002f, SkiaSharp.SKColors.Red, 2f);
    }
}

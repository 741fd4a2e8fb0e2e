/*
 * Draws a cube top from the accent fill color, offset once by 60 and twice by 30.
 */
using SkiaSharp;

internal sealed class PieChartIcon : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawCubeTop(BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 60), BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30), BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30));
    }
}

/*
 * Draws a sample set of shapes: an accent-colored dot, an indian-red 180-degree sector and a green
 * plus sign.
 */
using SkiaSharp;

internal sealed class ShapeDemo : CanvasBase
{
    protected override void DrawContent()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.8f, ThemeConfig.GetAccentFillColor(), false);
        DrawSector(SKColors.IndianRed, 0.1f, 0.1f, 0.8f, 0.8f, 0f, 180f, false, 1f);
        DrawPlus(0.75f, 0.25f, SKColors.Green, 3f);
    }
}

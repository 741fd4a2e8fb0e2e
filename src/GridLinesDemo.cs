/*
 * Draws short horizontal strokes along both sides of the icon, four on the left and three on the
 * right, then two nested right-pointing triangles, the outer in the inverse contrast color and the
 * inner in the contrast color.
 */
using SkiaSharp;

internal sealed class GridLinesDemo : IconDrawer
{
    protected override void OnPaintContent()
    {

        //left, x
        float th = 2f;
        DrawLine(0.0f, 0.1f, 0.3f, 0.1f, ColorPalette.GetStrokePaint(),th);
        DrawLine(0.0f, 0.3f, 0.3f, 0.3f, ColorPalette.GetStrokePaint(),th);
        DrawLine(0.0f, 0.7f, 0.3f, 0.7f, ColorPalette.GetStrokePaint(),th);
        DrawLine(0.0f, 0.9f, 0.3f, 0.9f, ColorPalette.GetStrokePaint(),th);

        //right, —|
        DrawLine(0.7f, 0.3f, 1.0f, 0.3f, ColorPalette.GetStrokePaint(),th);
        DrawLine(0.7f, 0.5f, 1.0f, 0.5f, ColorPalette.GetStrokePaint(),th);
        DrawLine(0.7f, 0.7f, 1.0f, 0.7f, ColorPalette.GetStrokePaint(),th);

        DrawPolygon(new SKPoint[] { new SKPoint(0.25f, 0.25f), new SKPoint(0.25f, 0.75f), new SKPoint(0.75f, 0.5f) }, GetInverseContrastColor(), false, $"/vMaijKHgnH/DE80a5ZOXg==", 1f);
        // The smaller triangle is drawn second so it stays visible on top of the larger one.
        DrawPolygon(new SKPoint[] { new SKPoint(0.35f, 0.35f), new SKPoint(0.35f, 0.66f), new SKPoint(0.65f, 0.5f) }, GetContrastColor(), false, $"/vMaijKHgnH/DE80a5ZOXg==", 1f);
    }
}

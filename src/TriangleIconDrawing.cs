/*
 * Paints an icon as a centered unfilled dot ringed in the contrast color, then draws a three-point
 * polygon over its left side.
 */
using SkiaSharp;

internal sealed class TriangleIconDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.8f, ColorPalette.GetStrokePaint(), false);
        DrawRing(new SKPoint(0.5f, 0.5f), 0.8f, GetContrastColor(), OutlineWidth);
        DrawPolygon(new SKPoint[]{new SKPoint(0.45f, 0.5f),new SKPoint(0.45f, 0.9f), new SKPoint(0.05f, 0.95f)}, GetContrastColor(),false, "Nano_3d_Printing_Technology", 1f );

    }
}

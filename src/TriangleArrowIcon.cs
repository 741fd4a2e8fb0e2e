/*
 * Paints three small toolbar icons with SkiaSharp, using the icon's contrast colors and the
 * palette; every coordinate lies between 0 and 1.
 */
using SkiaSharp;

internal sealed class TriangleArrowIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKColor color = GetContrastColor();
        // A light gray oval outline sits behind a right-pointing triangle in the contrast color.
        DrawOvalOutline(SKColors.LightGray, 0.1f, 0.3f, 0.8f, 0.4f, 2f);
        DrawPolygon(new SKPoint[] { new SKPoint(0.4f, 0.45f), new SKPoint(0.4f, 0.85f), new SKPoint(0.7f, 0.65f) }, color, false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

internal sealed class GridIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        float width = 2f;
        DrawLine(0f, 0.3f, 0.3f, 0.3f, ColorPalette.GetStrokePaint(), width);
        DrawLine(0f, 0.5f, 0.3f, 0.5f, ColorPalette.GetStrokePaint(), width);
        DrawLine(0f, 0.7f, 0.3f, 0.7f, ColorPalette.GetStrokePaint(), width);
        // Three short lines on the left and four on the right; the right set skips 0.5, where the
        // triangle's tip points.
        DrawLine(0.7f, 0.1f, 1f, 0.1f, ColorPalette.GetStrokePaint(), width);
        DrawLine(0.7f, 0.3f, 1f, 0.3f, ColorPalette.GetStrokePaint(), width);
        DrawLine(0.7f, 0.7f, 1f, 0.7f, ColorPalette.GetStrokePaint(), width);
        DrawLine(0.7f, 0.9f, 1f, 0.9f, ColorPalette.GetStrokePaint(), width);
        // The second triangle, in the contrast color, lies inside the first and is drawn after it,
        // leaving a border of the inverse contrast color.
        DrawPolygon(new SKPoint[] { new SKPoint(0.25f, 0.25f), new SKPoint(0.25f, 0.75f), new SKPoint(0.75f, 0.5f) }, GetInverseContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        DrawPolygon(new SKPoint[] { new SKPoint(0.35f, 0.35f), new SKPoint(0.35f, 0.66f), new SKPoint(0.65f, 0.5f) }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

internal sealed class CircleLineIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Two dots of radius 0.4 with centers 0.4 apart overlap, above a 3-wide line along the
        // bottom edge.
        DrawDot(new SKPoint(0.3f, 0.4f), 0.4f, ColorPalette.GetStrokePaint(), false);
        DrawDot(new SKPoint(0.7f, 0.4f), 0.4f, ColorPalette.GetStrokePaint(), false);
        DrawLine(0f, 0.95f, 1f, 0.95f, ColorPalette.GetHeaderFillColor(), 3f);
    }
}

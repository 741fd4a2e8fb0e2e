/*
 * Draws four outlined right triangles, one in each corner of the unit square, then two arrows
 * crossing at the centre. Every triangle has legs of 0.45 from its corner, so neighbouring
 * triangles leave a 0.1 gap on each edge: the top-left one ends at x 0.45 and the top-right one
 * starts at x 0.55.
 */
using SkiaSharp;

internal sealed class CornerTrianglesDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Top-right corner first, then bottom-left, top-left and bottom-right; fill is false for
        // each, so only outlines are drawn, all using the same looked-up string.
        SKPoint[] vertices = new SKPoint[3]
        {
            new SKPoint(0.55f, 0f),
            new SKPoint(1f, 0f),
            new SKPoint(1f, 0.45f)
        };
        SKColor c = ColorPalette.GetStrokePaint();
        bool fill = false;
        string scu = EncodedStringTable.LookupString(-2032505798);
        DrawPolygon(vertices, c, fill, scu, 1f);
        SKPoint[] vertices2 = new SKPoint[3]
        {
            new SKPoint(0f, 0.55f),
            new SKPoint(0f, 1f),
            new SKPoint(0.45f, 1f)
        };
        c = ColorPalette.GetStrokePaint();
        fill = false;
        scu = EncodedStringTable.LookupString(-2032505798);
        DrawPolygon(vertices2, c, fill, scu, 1f);
        SKPoint[] vertices3 = new SKPoint[3]
        {
            new SKPoint(0f, 0f),
            new SKPoint(0.45f, 0f),
            new SKPoint(0f, 0.45f)
        };
        c = ColorPalette.GetStrokePaint();
        fill = false;
        scu = EncodedStringTable.LookupString(-2032505798);
        DrawPolygon(vertices3, c, fill, scu, 1f);
        SKPoint[] vertices4 = new SKPoint[3]
        {
            new SKPoint(1f, 0.55f),
            new SKPoint(1f, 1f),
            new SKPoint(0.55f, 1f)
        };
        c = ColorPalette.GetStrokePaint();
        fill = false;
        scu = EncodedStringTable.LookupString(-2032505798);
        DrawPolygon(vertices4, c, fill, scu, 1f);
        // The arrows join (0.75, 0.25) with (0.25, 0.75) and (0.25, 0.25) with (0.75, 0.75), so
        // they cross at (0.5, 0.5), each using the border and header fill colours.
        DrawArrow(ColorPalette.GetBorderFillColor(), ColorPalette.GetHeaderFillColor(), new SKPoint(0.75f, 0.25f), new SKPoint(0.25f, 0.75f), 0.3f, 0.3f);
        DrawArrow(ColorPalette.GetBorderFillColor(), ColorPalette.GetHeaderFillColor(), new SKPoint(0.25f, 0.25f), new SKPoint(0.75f, 0.75f), 0.3f, 0.3f);
    }
}

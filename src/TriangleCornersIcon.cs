/*
 * Draws four accent-colored right triangles, one in each corner of the unit square, then two
 * connectors crossing along the diagonals.
 */
using SkiaSharp;

internal sealed class TriangleCornersIcon : CanvasBase
{
    protected override void DrawCanvas()
    {
        // Each triangle's legs are 0.45 long, leaving a 0.1 gap between neighboring triangles
        // along every edge, and the tuple fields are passed to DrawPolygon in order.
        var poinAndColor = new (SKPoint[]
, SKColor, bool, string, float)[]{
            (new[]{
            new SKPoint(0.55f,0),
            new SKPoint(1,0),
                new SKPoint(1,0.45f)},ThemeConfig.GetAccentFillColor(),false,ResourceStrings.GetString(1582508818),1),

            (new[]{
                new SKPoint(0,0.55f),
                new SKPoint(0,1),
                new SKPoint(0.45f,1)},ThemeConfig.GetAccentFillColor(),false,ResourceStrings.GetString(1582508818),1),

            (new[]{
                new SKPoint(0,0),
                new SKPoint(0.45f,0),
                new SKPoint(0,0.45f)},ThemeConfig.GetAccentFillColor(),false,ResourceStrings.GetString(1582508818),1),

            (new[]{
                new SKPoint(1,0.55f),
                new SKPoint(1,1),
                new SKPoint(0.55f,1)},ThemeConfig.GetAccentFillColor(),false,ResourceStrings.GetString(1582508818),1),
        };
        foreach (var item in poinAndColor)
        {
            DrawPolygon(item.Item1, item.Item2, item.Item3, item.Item4, item.Item5);
        }

        // Both connectors share the same colors and 0.3 values; one runs from top-right to
        // bottom-left and the other from top-left to bottom-right, forming an X.
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.75f, 0.25f), new SKPoint(0.25f, 0.75f), 0.3f, 0.3f);
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.25f, 0.25f), new SKPoint(0.75f, 0.75f), 0.3f, 0.3f);

    }
}

/*
 * Draws a sample on unit coordinates: a gray square, two triangles in the accent fill color, a
 * wide band in the secondary color and a captioned rectangle in the primary color.
 */
using SkiaSharp;

internal sealed class ShapeSampleDrawing : CanvasBase
{
    protected override void Store()
    {
        DrawQuadrilateral(0.2f, 0.2f, 0.6f, 0.6f, SKColors.Gray, true, 1f);

        SKPoint[] blade = new SKPoint[]
        {
            new SKPoint(0.9f, 0f),
            new SKPoint(1f, 0.1f),
            new SKPoint(0.5f, 0.6f),
            new SKPoint(0.4f, 0.5f)
        };
        DrawTriangle(blade, ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);

        SKPoint[] corner = new SKPoint[]
        {
            new SKPoint(0.5f, 0f),
            new SKPoint(1f, 0f),
            new SKPoint(1f, 0.5f)
        };
        DrawTriangle(corner, ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);

        // Starting at x -0.1 with width 1.2, the band overhangs both sides of the unit square by
        // 0.1.
        DrawQuadrilateral(-0.1f, 0.4f, 1.2f, 0.6f, GetSecondaryColor(), false, 1f);
        DrawRectangle(GetColor(), ResourceStrings.GetString(1582536386), 0f, 0.4f, 1f, false);
    }
}

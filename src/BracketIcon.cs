/*
 * Draws an icon in unit coordinates: a white five-point outline whose corner between (0.6, 0) and
 * (0.9, 0.3) is cut diagonally.
 */
using SkiaSharp;

sealed class BracketIcon : CanvasBase
{
    protected override void DrawCanvas()
    {
        SKPoint[] outline = new SKPoint[]
        {
            new SKPoint(0.1f, 0f),
            new SKPoint(0.1f, 1f),
            new SKPoint(0.9f, 1f),
            new SKPoint(0.9f, 0.3f),
            new SKPoint(0.6f, 0f)
        };
        DrawPolygon(outline, SKColors.White, true, ResourceStrings.GetString(1582528879), 1f);
        // These two black lines meet at (0.6, 0.3), joining both ends of the cut edge.
        DrawLine(0.6f, 0f, 0.6f, 0.3f, SKColors.Black, OutlineStrokeWidth);
        DrawLine(0.6f, 0.3f, 0.9f, 0.3f, SKColors.Black, OutlineStrokeWidth);
    }
}

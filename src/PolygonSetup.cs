/*
 * Draws a figure in unit coordinates: an outline polygon through eight points, a small rectangle,
 * a larger rectangle in the inverse colour and a gray dashed line.
 */
using SkiaSharp;

internal sealed class PolygonSetup : CanvasBase
{
    protected override void InitializeInternal()
    {
        // The eight vertices are listed in path order, and every coordinate lies between 0 and 1.
        SKPoint[] lightningPath = [
            new SKPoint(0,0),new SKPoint(0,1),
            new SKPoint(1,1),
            new SKPoint(1,0.2f),
            new SKPoint(0.8f,0),
            new SKPoint(0.8f,0.35f),
            new SKPoint(0.2f,0.35f),
            new SKPoint(0.2f,0),
        ];

        DrawPolygon(lightningPath, SecondaryColor(), false, ResourceStrings.GetString(1582508818), 1);
        DrawRectangle(0.55f, 0, 0.15f, 0.25f, SecondaryColor(), false, 1);
        DrawRectangle(0.2f, 0.5f, 0.6f, 0.35f, InverseColor(), false, 1);
        DrawDashedLine(0.3f, 0.7f, 0.7f, 0.7f, SKColors.Gray, 2);

    }
}

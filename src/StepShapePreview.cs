/*
 * Paints an icon in unit coordinates: an eight-point outline polygon, two rectangles, and a gray
 * dashed line drawn inside the lower rectangle.
 */
using SkiaSharp;

internal sealed class StepShapePreview : IconDrawer
{
    protected override void OnPaintContent()
    {
        var points = new[]
        {
            new SKPoint(0,0),
            new SKPoint(0,1),
            new SKPoint(1,1),
            new SKPoint(1,0.2f),
            new SKPoint(0.8f,0),
            new SKPoint(0.8f,0.35f),
            new SKPoint(0.2f,0.35f),
            new SKPoint(0.2f,0),
        };

        DrawPolygon(points, GetPrimaryColor(), false, "000000AA", 1);

        DrawRectangle(0.55f, 0, 0.15f, 0.25f, GetPrimaryColor(), false, 1);

        DrawRectangle(0.2f, 0.5f, 0.6f, 0.35f, GetInverseContrastColor(), false, 1);

        DrawDashedLine(0.3f, 0.7f, 0.7f, 0.7f, SKColors.Gray, 2);
    }
}

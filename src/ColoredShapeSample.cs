/*
 * Draws a red rectangle and a red triangle on the canvas, and gives the triangle a label taken
 * from the resource strings.
 */
using SkiaSharp;
using static System.Linq.Enumerable;

internal sealed class ColoredShapeSample : CanvasBase
{
    #region Methods
    protected override void DrawCanvas()
    {
        SKColor shapeColor = SKColors.Red;
        DrawRectangle(0.1f, 0.2f, 0.5f, 0.6f, shapeColor, false, 1f);
        DrawPolygon(new SKPoint[] { new SKPoint(0.5f, 0.5f), new SKPoint(0.9f, 0.8f), new SKPoint(0.9f, 0.2f), }.ToArray(),
            shapeColor, false, ResourceStrings.GetString(1582508818), 1f);
    }
    #endregion
}

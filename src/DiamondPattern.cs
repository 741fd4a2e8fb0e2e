/*
 * Draws a light gray diamond with points at (0.5,0), (0.9,0.5), (0.5,1) and (0.1,0.5), crossed by
 * gray horizontal lines at 0.4 and 0.6.
 */
using SkiaSharp;

internal sealed class DiamondPattern : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawPolygon(new SKPoint[]{new SKPoint(0.5f, 0f), new SKPoint(0.9f, 0.5f), new SKPoint(0.5f, 1f), new SKPoint(0.1f, 0.5f)}, SKColors.LightGray, false, ResourceStrings.GetString(1582508818), 1f);
        DrawLine(0f, 0.4f, 1f, 0.4f, SKColors.Gray, 1.5f);
        DrawLine(0f, 0.6f, 1f, 0.6f, SKColors.Gray, 1.5f);
    }
}

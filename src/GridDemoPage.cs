/*
 * Draws a light grey polygon over the 0 to 0.5 band and four grey segments of length 0.3, each
 * shifted 0.1 in x per 0.2 step in y. It finishes with a thicker foreground line at y 0.95.
 */
using SkiaSharp;

internal sealed class GridDemoPage : CanvasBase
{
    protected override void DrawIcon()
    {
        DrawPolygon(new SKPoint[] { new SKPoint(0f, 0f), new SKPoint(0f, 0.5f), new SKPoint(1f, 0.5f), new SKPoint(1f, 0f) }, SKColors.LightGray, false, ResourceStrings.GetString(1582508818), 1f);
        DrawLine(0.2f, 0.7f, 0.5f, 0.7f, SKColors.Gray, 2f);
        DrawLine(0.3f, 0.5f, 0.6f, 0.5f, SKColors.Gray, 2f);
        DrawLine(0.4f, 0.3f, 0.7f, 0.3f, SKColors.Gray, 2f);
        DrawLine(0.5f, 0.1f, 0.8f, 0.1f, SKColors.Gray, 2f);
        DrawLine(0f, 0.95f, 0.7f, 0.95f, ForegroundColor(), 3f);
    }
}

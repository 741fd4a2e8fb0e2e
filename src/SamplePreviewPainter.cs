/*
 * Draws a preview made of an orange rectangle and an accent-coloured U-shaped polygon.
 */
using SkiaSharp;

internal sealed class SamplePreviewPainter : CanvasBase
{
    protected override void DrawCanvas()
    {
        this.DrawRectangle(0.1f, 0.5f, 0.8f, 0.4f, SKColors.Orange, false, 1f);
        // The outline runs from the top corners down the inner walls at 0.2 and 0.8 to 0.8 high,
        // then around the outer edge, leaving a notch.
        this.DrawPolygon(new SKPoint[]
        {
            new SKPoint(0f, 0f),
            new SKPoint(0.2f, 0f),
            new SKPoint(0.2f, 0.8f),
            new SKPoint(0.8f, 0.8f),
            new SKPoint(0.8f, 0f),
            new SKPoint(1f, 0f),
            new SKPoint(1f, 1f),
            new SKPoint(0f, 1f)
        }, ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
    }
}

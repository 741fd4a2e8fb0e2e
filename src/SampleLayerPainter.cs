/*
 * Paints a fixed sample picture with coordinates between 0 and 1: rectangles in a fixed sandy
 * colour and in the painter's primary and secondary colours, then an arc and a three-point
 * polyline sharing one accent colour.
 */
using SkiaSharp;

sealed class SampleLayerPainter : CanvasBase
{
    protected override void Paint()
    {
        DrawRectangle(0.2f, 0.1f, 0.6f, 0.8f, SKColors.SandyBrown, false, 1f);

        DrawRectangle(0.3f, 0.2f, 0.4f, 0.6f, GetPrimaryColor(), false, 1f);
        DrawRectangle(0.3f, 0.1f, 0.4f, 0.1f, GetSecondaryColor(), false, 1f);
        DrawRectangle(0.4f, 0f, 0.2f, 0.1f, GetSecondaryColor(), false, 1f);

        SKColor accent = GetAccentColor();
        DrawArc(accent, 0.5f, 0.2f, 0.6f, 0.6f, 90f, 90f, 2f);

        DrawPolyline(new SKPoint[]
        {
            new SKPoint(0.75f, 0.6f),
            new SKPoint(0.95f, 0.8f),
            new SKPoint(0.75f, 1f)
        }, accent, false, ResourceStrings.GetString(1582508818), 1f);
    }
}

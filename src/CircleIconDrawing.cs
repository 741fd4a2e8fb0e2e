/*
 * Paints an icon as one centered filled dot in an offset stroke color.
 */
using SkiaSharp;

internal sealed class CircleIconDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30), true);
    }
}

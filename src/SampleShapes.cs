/*
 * Paints an icon in coordinates from 0 to 1: a centred dot using the stroke paint passed through
 * OffsetChannels with 90, three accent lines, then a contrast-coloured ring drawn last so it sits
 * on top.
 */
using SkiaSharp;

internal sealed class SampleShapes : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 90), false);
        DrawLine(0.05f, 0.55f, 0.55f, 0.05f, ColorPalette.GetAccentColor(), 2f);
        DrawLine(0.95f, 0.45f, 0.45f, 0.95f, ColorPalette.GetAccentColor(), 2f);
        DrawLine(0.3f, 0.3f, 0.7f, 0.7f, ColorPalette.GetAccentColor(), 2f);
        DrawRing(new SKPoint(0.5f, 0.5f), 0.9f, GetContrastColor(), OutlineWidth);
    }
}

/*
 * Paints icon content: a horizontal line near the top and a rectangle, with colours from
 * ColorPalette.
 */
using SkiaSharp;

internal sealed class ArcAndLineCanvas : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.1f, 0.1f, 0.9f, 0.1f, ColorPalette.GetHeaderFillColor(), 2);
        DrawRectangle(0.25f, 0.25f, 0.5f, 0.5f, ColorPalette.GetStrokePaint(), true, 2);
    }
}

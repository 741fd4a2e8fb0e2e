/*
 * Paints two overlapping 0.6 by 0.8 rectangles: a shaded one shifted right, then an accent one
 * shifted down.
 */
using SkiaSharp;

internal sealed class TwoPanelGraphic : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0.2f, 0, 0.6f, 0.8f, GetShadeColor(), true, 2);
        DrawRectangle(0, 0.2f, 0.6f, 0.8f, GetAccentColor(), false, 1);
    }
}

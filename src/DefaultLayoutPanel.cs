/*
 * Draws an inner rectangle with the palette's stroke paint, then an enclosing one with its fill
 * paint.
 */
using SkiaSharp;

sealed class
DefaultLayoutPanel : IconDrawer {
    protected override void
    OnPaintContent()
    {
        DrawRectangle(0.25f, 0.25f, 0.5f, 0.5f, ColorPalette.GetStrokePaint(), true, 2);
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.8f, ColorPalette.GetFillPaint(), true, 2);
    }
}

/*
 * Paints a marker icon: a ring stroked 2 wide around the point (0.5, 0.5), with a smaller
 * contrast-colored dot at the same center.
 */
using SkiaSharp;

internal sealed class CircleMarkerDrawer : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRing(new SKPoint(0.5f, 0.5f), 0.9f, ColorPalette.GetStrokePaint(), 2f);
        DrawDot(new SKPoint(0.5f, 0.5f), 0.25f, GetContrastColor(), false);
    }
}

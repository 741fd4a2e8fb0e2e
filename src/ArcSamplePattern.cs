/*
 * Paints an icon in unit coordinates: two vertical lines, a dot between their tops and a green
 * 180-degree arc starting at 90 degrees.
 */
using SkiaSharp;

internal sealed class ArcSamplePattern : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.2f, 0.4f, 0.2f, 1f, ColorPalette.GetLineColor(), 2f);
        DrawLine(0.4f, 0.4f, 0.4f, 1f, ColorPalette.GetLineColor(), 2f);
        DrawDot(new SKPoint(0.5f, 0.4f), 0.6f, ColorPalette.GetStrokePaint(), false);
        DrawArc(SKColors.Green, 0.2f, 0.2f, 0.6f, 0.6f, 90f, 180f, false, 1f);
    }
}

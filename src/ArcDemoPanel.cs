/*
 * Paints a dot at the centre point (0.5, 0.5), then draws a red arc over it.
 */
using SkiaSharp;

internal sealed class ArcDemoPanel : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.8f, ColorPalette.GetStrokePaint(), false);
        DrawArc(SKColors.Red, 0.1f, 0.1f, 0.8f, 0.8f, 0f, 180f, false, 1f);
    }
}

/*
 * Draws a light gray dot at the centre (0.5, 0.5) and a gray arc from 0 to 180 degrees.
 */
using SkiaSharp;

internal sealed class CircleAndArcLayout : IconDrawer
{
    protected override void OnPaintContent()
    {
        this.DrawDot(new SKPoint(0.5f, 0.5f), 0.8f, SKColors.LightGray, false);
        this.DrawArc(SKColors.Gray, 0.1f, 0.1f, 0.8f, 0.8f, 0.0f, 180f, false, 1f);
    }
}

/*
 * Draws a gray dot at the centre and a horizontal line through it, then repaints the line's left
 * half in the contrast color.
 */
using SkiaSharp;

internal sealed class CircleAndLinesDemo : IconDrawer
{
    protected override void OnPaintContent()
    {
        this.DrawDot(new SkiaSharp.SKPoint(0.5f, 0.5f), 0.8f, SkiaSharp.SKColors.Gray, false);
        this.DrawLine(0.1f, 0.5f, 0.9f, 0.5f, this.GetInverseContrastColor(), 1f);
        this.DrawLine(0.1f, 0.5f, 0.5f, 0.5f, this.GetContrastColor(), 1f);
    }
}

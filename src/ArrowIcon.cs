/*
 * Paints a ring, a thick diagonal stroke toward the corner, and a horizontal bar, all in the
 * contrast color.
 */
using SkiaSharp;

internal sealed class ArrowIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRing(new SKPoint(0.5f, 0.5f), 0.7f, GetContrastColor(), 2f);
        DrawLine(0.7f, 0.7f, 1f, 1f, GetContrastColor(), 4f);
        DrawLine(0.3f, 0.5f, 0.7f, 0.5f, GetContrastColor(), 2f);
    }
}

/*
 * Paints a half-circle gauge over the unit box: an arc, a red horizontal midline, a brightened
 * rectangle over the lower half, then an outline arc in the contrast color.
 */
using SkiaSharp;

internal sealed class GaugeDial : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawArc(ColorPalette.GetStrokePaint(), 0f, 0f, 1f, 1f, 180f, 180f, false, 1f);
        DrawLine(0f, .5f, 1f, .5f, SKColors.Red, 1f);
        DrawRectangle(0f, .5f, 1f, .5f, DrawingHelpers.Brighten(ColorPalette.GetStrokePaint(), 30), false, 1f);
        DrawArcStroke(GetContrastColor(), 0f, 0f, 1f, 1f, 180f, 180f, OutlineWidth);
    }
}

/*
 * Draws a dot and an arc, then a cross twice: first 5 wide in the inverse contrast color, then 3
 * wide in forest green on top, so a thin outline shows around the green.
 */
using SkiaSharp;

internal sealed class TreeIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, ColorPalette.GetStrokePaint(), false);
        DrawArcStroke(GetContrastColor(), 0.05f, 0.05f, 0.9f, 0.9f, 110f, 320f, OutlineWidth);
        DrawLine(0.75f, 0f, 0.75f, 0.5f, GetInverseContrastColor(), 5f);
        DrawLine(0.5f, 0.25f, 1f, 0.25f, GetInverseContrastColor(), 5f);
        DrawLine(0.75f, 0f, 0.75f, 0.5f, SKColors.ForestGreen, 3f);
        DrawLine(0.5f, 0.25f, 1f, 0.25f, SKColors.ForestGreen, 3f);
    }
}

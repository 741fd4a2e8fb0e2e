/*
 * Paints a rectangle, two dashed segments and a base line, then a red X from two crossing
 * diagonals.
 */
using SkiaSharp;

internal sealed class CrossMarkerScene : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0.5f, 0f, 0.5f, 0.4f, ColorPalette.GetStrokePaint(), false, 1f);
        DrawDashedLine(0.5f, 0.4f, 0.35f, 0.5f, ColorPalette.GetAccentColor(), 3f);
        DrawDashedLine(0.35f, 0.5f, 0.35f, 1f, ColorPalette.GetSecondaryColor(), 3f);
        DrawLine(0f, 0.95f, 0.7f, 0.95f, ColorPalette.GetSecondaryColor(), 3f);
        // Both diagonals span 0.05 to 0.45 on each axis, so the X crosses at 0.25, 0.25.
        DrawLine(0.05f, 0.05f, 0.45000002f, 0.45000002f, SKColors.Red, 2f);
        DrawLine(0.45000002f, 0.05f, 0.05f, 0.45000002f, SKColors.Red, 2f);
    }
}

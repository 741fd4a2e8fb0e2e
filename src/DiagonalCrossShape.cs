/*
 * Paints two double-headed arrows along the diagonals of a 0-to-1 square, from (0.325, 0.325) to
 * (0.725, 0.725) and its mirror, inside two rings centred at (0.5, 0.5).
 */
using SkiaSharp;

/// <summary>
/// DiagonalCrossShape
/// </summary>
internal sealed class DiagonalCrossShape : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawArrow(ColorPalette.GetPrimaryColor(), ColorPalette.GetPrimaryColor(), new SKPoint(0.325f, 0.325f), new SKPoint(0.725f, 0.725f), 0.1f, 0.1f);
        DrawArrow(ColorPalette.GetPrimaryColor(), ColorPalette.GetPrimaryColor(), new SKPoint(0.725f, 0.325f), new SKPoint(0.325f, 0.725f), 0.1f, 0.1f);
        DrawRing(new SKPoint(0.5f, 0.5f), 0.7f, ColorPalette.GetStrokePaint(), 4.5f);
        DrawRing(new SKPoint(0.5f, 0.5f), 0.9f, GetContrastColor(), 0.5f);
    }
}

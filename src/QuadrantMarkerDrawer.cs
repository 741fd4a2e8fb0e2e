/*
 * Paints four arrows in the primary and secondary colors with coordinates between 0 and 1, all
 * with size arguments 0.2. Two of them touch the ends of the diagonal arrow between (0.3, 0.3) and
 * (0.7, 0.7).
 */
using SkiaSharp;

internal sealed class QuadrantMarkerDrawer : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawArrow(ColorPalette.GetPrimaryColor(), ColorPalette.GetSecondaryColor(), new SKPoint(0.15f, 0.6f), new SKPoint(0.3f, 0.3f), 0.2f, 0.2f);
        DrawArrow(ColorPalette.GetPrimaryColor(), ColorPalette.GetSecondaryColor(), new SKPoint(0.4f, 0.85f), new SKPoint(0.7f, 0.7f), 0.2f, 0.2f);
        DrawArrow(ColorPalette.GetPrimaryColor(), ColorPalette.GetSecondaryColor(), new SKPoint(0.3f, 0.3f), new SKPoint(0.7f, 0.7f), 0.2f, 0.2f);
        DrawArrow(ColorPalette.GetPrimaryColor(), ColorPalette.GetSecondaryColor(), new SKPoint(0.85f, 0.15f), new SKPoint(0.6f, 0.4f), 0.2f, 0.2f);
    }
}

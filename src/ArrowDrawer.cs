/*
 * Paints a four-arrow icon, with every arrow in the palette's border and header fill colours.
 */
using SkiaSharp;

internal sealed class ArrowDrawer : IconDrawer
{
    #region - Methods -
    #region Protected Methods
    protected override void OnPaintContent()
    {
        // The first three arrows start at x 0.1 and step down in y by 0.3, ending at x 0.7, 0.5
        // and 0.9. The fourth runs vertically at x 0.15 and takes larger last two arguments.
        DrawArrow(ColorPalette.GetBorderFillColor(), ColorPalette.GetHeaderFillColor(), new SKPoint(0.1f, 0.3f), new SKPoint(0.7f, 0.3f), 0.2f, 0.15f);
        DrawArrow(ColorPalette.GetBorderFillColor(), ColorPalette.GetHeaderFillColor(), new SKPoint(0.1f, 0.6f), new SKPoint(0.5f, 0.6f), 0.2f, 0.15f);
        DrawArrow(ColorPalette.GetBorderFillColor(), ColorPalette.GetHeaderFillColor(), new SKPoint(0.1f, 0.9f), new SKPoint(0.9f, 0.9f), 0.2f, 0.15f);
        DrawArrow(ColorPalette.GetBorderFillColor(), ColorPalette.GetHeaderFillColor(), new SKPoint(0.15f, 0.15f), new SKPoint(0.15f, 0.85f), 0.3f, 0.3f);
    }
    #endregion
    #endregion
}

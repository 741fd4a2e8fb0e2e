/*
 * Paints a gauge icon: a 270-degree arc stroke in the contrast colour, starting at -90 degrees,
 * then a three-point polygon in the header colour.
 */
using SkiaSharp;

internal sealed class GaugeArcDrawer : IconDrawer
{
    #region - Methods -
    #region Protected Methods
    protected override void OnPaintContent()
    {
        DrawArcStroke(GetContrastColor(), 0.15f, 0.15f, 0.7f, 0.7f, -90f, 270f, 2f);
        DrawPolygon(new SKPoint[]
        {
            new SKPoint(-0.1f, 0.5f),
            new SKPoint(0.4f, 0.5f),
            new SKPoint(0.15f, 0.15f)
        }, ColorPalette.GetHeaderFillColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
    #endregion
    #endregion
}

/*
 * Paints a toolbar icon on the unit square. It draws a stroked polygon over y 0 to 0.5 and two
 * thick palette-coloured lines, one upright and one base. Four short dark red strokes shift right
 * as their y falls from 0.7 to 0.1.
 */
using SkiaSharp;

internal sealed class IconPainter : IconDrawer
{
    #region Protected Methods

    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[]
        {
            new SKPoint(0f, 0f),
            new SKPoint(0f, 0.5f),
            new SKPoint(1f, 0.5f),
            new SKPoint(1f, 0f)
        }, ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798),  1f);
        DrawLine(0.35f, 0.5f, 0.35f, 1f, ColorPalette.GetBorderFillColor(), 3f);
        DrawLine(0f, 0.95f, 0.7f, 0.95f, ColorPalette.GetHeaderFillColor(), 3f);
        DrawLine(0.2f, 0.7f, 0.5f, 0.7f, SKColors.DarkRed, 2f);
        DrawLine(0.3f, 0.5f, 0.6f, 0.5f, SKColors.DarkRed, 2f);
        DrawLine(0.4f, 0.3f, 0.7f, 0.3f, SKColors.DarkRed, 2f);
        DrawLine(0.5f, 0.1f, 0.8f, 0.1f, SKColors.DarkRed, 2f);
    }

    #endregion Protected Methods
}

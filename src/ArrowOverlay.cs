/*
 * Paints one icon in coordinates from 0 to 1: a four-point polygon spanning y 0 to 0.5 in the
 * stroke paint, then three lines of width 3 in dark red, the active colour and the accent colour.
 */
using SkiaSharp;

internal sealed class ArrowOverlay : IconDrawer
{
    /// <inheritdoc />
    protected override void OnPaintContent()
    {
        this.DrawPolygon(new SKPoint[4]
        {
	        new SKPoint(0f, 0f),
	        new SKPoint(0f, 0.5f),
	        new SKPoint(1f, 0.5f),
	        new SKPoint(1f, 0f)
        }, ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        this.DrawLine(0.7f, 0.1f, 0.35f, 0.5f, SKColors.DarkRed, 3f);
        this.DrawLine(0.35f, 0.5f, 0.35f, 1f, ColorPalette.GetActiveColor(), 3f);
        this.DrawLine(0f, 0.95f, 0.7f, 0.95f, ColorPalette.GetAccentColor(), 3f);
    }
}

/*
 * Paints a small icon from two polygons in coordinates between 0 and 1. The first is a slanted
 * four-point band in the contrast color, and the second is a triangle in the accent color. Both
 * use the same style string and width 1.
 */
using SkiaSharp;

internal sealed class PolygonIconDrawer : IconDrawer
{
	protected override void OnPaintContent()
	{
		SKPoint[] outline = new SKPoint[4] { new SKPoint(0.2f, 0f), new SKPoint(1f, 0.75f), new SKPoint(1f, 0.9f), new SKPoint(0.2f, 0.15f) };
		DrawPolygon(outline, this.GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
		// The triangle's first point lies inside the band, and since it is drawn second it sits on
		// top where they cross.
		SKPoint[] marker = new SKPoint[3] { new SKPoint(0.45f, 0.35f), new SKPoint(0.4f, 0.8f), new SKPoint(0.1f, 0.5f) };
		DrawPolygon(marker, ColorPalette.GetAccent(), false, EncodedStringTable.LookupString(-2032505798), 1f);
	}
}

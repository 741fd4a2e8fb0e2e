/*
 * Paints an icon from an accent-colored rectangle and triangle, plus a contrast-colored arc stroke
 * and text label, all through the IconDrawer helpers.
 */
using SkiaSharp;

internal sealed class ArcIcon:IconDrawer {
	protected override void OnPaintContent() {
		DrawRectangle(0.5f, 0.5f, 0.5f, 0.5f, ColorPalette.GetAccentColor(), false, 1f);
		DrawArcStroke(GetContrastColor(), 0.1f, 0.15f, 0.8f, 0.8f, 200f, 90f, 2f);
		DrawPolygon(new SKPoint[3]
		{
			new SKPoint(0.4f, -0.1f),
			new SKPoint(0.7f, 0.2f),
			new SKPoint(0.4f, 0.4f)
		}, ColorPalette.GetAccentColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
		DrawText(GetContrastColor(), EncodedStringTable.LookupString(-2032477626), 0f, 0.5f, 1f, false);
	}
}

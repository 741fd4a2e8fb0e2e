/*
 * Paints an icon in the primary color from an arc stroke, a line and a three-point polygon, all
 * through the IconDrawer helpers.
 */
using SkiaSharp;

internal sealed class ArcArrowIcon:IconDrawer {
	protected override void OnPaintContent() {
		SKColor color = GetPrimaryColor();
		DrawArcStroke(color, 0.2f, 0.2f, 0.6f, 0.6f, 180f, 180f, 3f);
		DrawLine(0.8f, 0.5f, 0.8f, 0.8f, color, 3f);
		DrawPolygon(new SKPoint[3]
		{
			new SKPoint(0.4f, 0.5f),
			new SKPoint(0f, 0.5f),
			new SKPoint(0.2f, 0.8f)
		}, color, false, EncodedStringTable.LookupString(-2032505798), 1f);
	}
}

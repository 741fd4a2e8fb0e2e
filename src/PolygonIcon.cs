/*
 * Draws a white five-point polygon whose top-right corner is cut from (0.6,0) to (0.9,0.3), then
 * two black lines joining those points through (0.6,0.3).
 */
using SkiaSharp;

internal sealed class PolygonIcon : IconDrawer
{
	protected override void OnPaintContent()
	{
		SKPoint[] array = new SKPoint[5]
		{
			new SKPoint(0.1f, 0f),
			new SKPoint(0.1f, 1f),
			new SKPoint(0.9f, 1f),
			new SKPoint(0.9f, 0.3f),
			new SKPoint(0.6f, 0f)
		};
		DrawPolygon(array, SKColors.White, true, EncodedStringTable.LookupString(-2032477356), 1f);
		DrawLine(0.6f, 0f, 0.6f, 0.3f, SKColors.Black, OutlineWidth);
		DrawLine(0.6f, 0.3f, 0.9f, 0.3f, SKColors.Black, OutlineWidth);
	}
}

/*
 * ShapeSamples paints an icon in unit coordinates from four filled triangles, then traces three
 * red lines two units wide over its right-hand edges.
 */
using SkiaSharp;

internal sealed class ShapeSamples : IconDrawer
{
	protected override void OnPaintContent()
	{
		// The triangles share the corner (0,0) and the points (0.8,0.3) and (0.3,0.6), so together
		// they fill the outline (0,0), (0.8,0), (0.8,0.3), (0.3,0.6), (0.3,1), (0,1); all use the
		// same stroke paint and looked-up string.
		DrawPolygon(new SkiaSharp.SKPoint[]
			{
				new SkiaSharp.SKPoint(0f, 0f),
				new SkiaSharp.SKPoint(0.8f, 0f),
				new SkiaSharp.SKPoint(0.8f, 0.3f)
			}, ColorPalette.GetStrokePaint(), true, EncodedStringTable.LookupString(-2032477923), 1f);
		DrawPolygon(new SkiaSharp.SKPoint[]
			{
				new SkiaSharp.SKPoint(0f, 0f),
				new SkiaSharp.SKPoint(0.8f, 0.3f),
				new SkiaSharp.SKPoint(0.3f, 0.6f)
			}, ColorPalette.GetStrokePaint(), true, EncodedStringTable.LookupString(-2032477923), 1f);
		DrawPolygon(new SkiaSharp.SKPoint[]
			{
				new SkiaSharp.SKPoint(0f, 0f),
				new SkiaSharp.SKPoint(0.3f, 0.6f),
				new SkiaSharp.SKPoint(0f, 1f)
			}, ColorPalette.GetStrokePaint(), true, EncodedStringTable.LookupString(-2032477923), 1f);
		DrawPolygon(new SkiaSharp.SKPoint[]
			{
				new SkiaSharp.SKPoint(0f, 1f),
				new SkiaSharp.SKPoint(0.3f, 0.6f),
				new SkiaSharp.SKPoint(0.3f, 1f)
			}, ColorPalette.GetStrokePaint(), true, EncodedStringTable.LookupString(-2032477923), 1f);
		// The three lines follow the outline's stepped side from (0.8,0) down to (0.3,1).
		DrawLine(0.8f, 0f, 0.8f, 0.3f, SkiaSharp.SKColors.Red, 2f);
		DrawLine(0.3f, 0.6f, 0.8f, 0.3f, SkiaSharp.SKColors.Red, 2f);
		DrawLine(0.3f, 0.6f, 0.3f, 1f, SkiaSharp.SKColors.Red, 2f);
	}
}

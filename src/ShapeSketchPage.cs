/*
 * Paints an icon as a polygon with coordinates between 0 and 1: six Green points with the flag
 * false when AppStartup.guiMode is set, otherwise four LawnGreen points with the flag true.
 */
using SkiaSharp;

internal sealed class ShapeSketchPage : IconDrawer
{
	protected override void OnPaintContent()
	{
		if (AppStartup.guiMode)
		{
			DrawPolygon(new SkiaSharp.SKPoint[]
			{
				new SkiaSharp.SKPoint(0.1f, 0.45f), new SkiaSharp.SKPoint(0.2f, 0.35f), new SkiaSharp.SKPoint(0.35f, 0.7f), new SkiaSharp.SKPoint(0.8f, 0.1f), new SkiaSharp.SKPoint(0.9f, 0.2f), new SkiaSharp.SKPoint(0.35f, 0.9f)
			}, SkiaSharp.SKColors.Green, false, EncodedStringTable.LookupString(-2032477923), 1f);
			return;
		}
		DrawPolygon(new SkiaSharp.SKPoint[]
		{
			new SkiaSharp.SKPoint(0.1f, 0.4f), new SkiaSharp.SKPoint(0.4f, 0.6f), new SkiaSharp.SKPoint(0.9f, 0.1f), new SkiaSharp.SKPoint(0.3f, 1f)
		}, SkiaSharp.SKColors.LawnGreen, true, EncodedStringTable.LookupString(-2032477923), 1f);
	}
}

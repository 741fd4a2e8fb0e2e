/*
 * Draws a diamond through the midpoints of the unit square's sides, filled with the theme's accent
 * colour, then crosses it with two fuchsia horizontal lines at heights 0.4 and 0.6.
 */
using SkiaSharp;

internal sealed class CurveShape : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawPolygon(new SKPoint[4]
		{
			new SKPoint(0.5f, 0f),
			new SKPoint(0.9f, 0.5f),
			new SKPoint(0.5f, 1f),
			new SKPoint(0.1f, 0.5f)
		}, ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
		DrawLine(0f, 0.4f, 1f, 0.4f, SkiaSharp.SKColors.Fuchsia, 1.5f);
		DrawLine(0f, 0.6f, 1f, 0.6f, SkiaSharp.SKColors.Fuchsia, 1.5f);
	}
}

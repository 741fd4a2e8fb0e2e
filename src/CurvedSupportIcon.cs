/*
 * Draws a slanted foreground-colored band from (0.2, 0) to (1, 0.9), with a triangle in the
 * theme's header fill color drawn over it.
 */
using SkiaSharp;

internal sealed class CurvedSupportIcon : CanvasBase
{
	protected override void DrawCanvas()
	{
		SKPoint[] pts = new SKPoint[4]
		{
			new SKPoint(0.2f, 0f),
			new SKPoint(1f, 0.75f),
			new SKPoint(1f, 0.9f),
			new SKPoint(0.2f, 0.15f)
		};
		DrawPolygon(pts, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
		DrawPolygon(new SKPoint[3]
		{
			new SKPoint(0.45f, 0.35f),
			new SKPoint(0.4f, 0.8f),
			new SKPoint(0.1f, 0.5f)
		}, ThemeConfig.GetHeaderFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
	}
}

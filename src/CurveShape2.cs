/*
 * Draws a fixed figure in canvas coordinates between 0 and 1. It draws two polylines of three and
 * four points and two dots, all in the foreground colour.
 */
using SkiaSharp;

internal sealed class CurveShape2 : CanvasBase
{
	protected override void DrawCanvas()
	{
		SKPoint[] points = new SKPoint[3]
		{
			new SKPoint(0f, 1f),
			new SKPoint(0.05f, 0.75f),
			new SKPoint(0.25f, 0.95f)
		};
		DrawPolygon(points, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
		SKPoint[] points2 = new SKPoint[4]
		{
			new SKPoint(0.15f, 0.65f),
			new SKPoint(0.35f, 0.85f),
			new SKPoint(0.95f, 0.25f),
			new SKPoint(0.75f, 0.05f)
		};
		// Both polygons take the same resource string and a final argument of 1.
		DrawPolygon(points2, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
		DrawDot(new SKPoint(0.15f, 0.25f), 0.2f, ForegroundColor(), false);
		DrawDot(new SKPoint(0.4f, 0.1f), 0.2f, ForegroundColor(), false);
	}
}

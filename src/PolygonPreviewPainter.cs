/*
 * Draws a two-face box icon in unit coordinates: a front rectangle, a slanted top face and a
 * label.
 */
using SkiaSharp;

internal sealed class PolygonPreviewPainter : CanvasBase
{
	protected override void DrawCanvas()
	{
		SKPoint[] front = new SKPoint[4]
		{
			new SKPoint(0f, 0.2f),
			new SKPoint(0f, 1f),
			new SKPoint(0.8f, 1f),
			new SKPoint(0.8f, 0.2f)
		};
		// The top face shares the front's edge at y 1 and runs back to y 0.6, shifted right by
		// 0.2.
		SKPoint[] pts = new SKPoint[4]
		{
			new SKPoint(0f, 1f),
			new SKPoint(0.8f, 1f),
			new SKPoint(1f, 0.6f),
			new SKPoint(0.2f, 0.6f)
		};
		DrawPolygon(front, HighlightColor(), false, ResourceStrings.GetString(1582508818), 1f);
		DrawPolygon(pts, ShadowColor(), false, ResourceStrings.GetString(1582508818), 1f);
		DrawLabel(ForegroundColor(), ResourceStrings.GetString(1582534030), 0.5f, 0f, 1f, false);
	}
}

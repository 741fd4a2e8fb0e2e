/*
 * Draws five accent-colored horizontal lines from x 0.15 to 1 under two foreground polygons, a
 * quadrilateral and a triangle, that share the point (0.5, 0.5).
 */
using SkiaSharp;

internal sealed class ContactPointIcon : CanvasBase
{
	protected override void DrawCanvas()
	{
		for (int i = 0; i < 5; i++)
		{
			// Each line sits 0.18 above the last: for i from 0 to 4, y is 1, 0.82, 0.64, 0.46 and
			// 0.28.
			DrawLine(0.15f, 1f - (float)i * 0.18f, 1f, 1f - (float)i * 0.18f, ThemeConfig.GetAccentFillColor(), 2f);
		}
		SKPoint[] bob = new SKPoint[4]
		{
			new SKPoint(0f, 0.1f),
			new SKPoint(0.1f, 0f),
			new SKPoint(0.5f, 0.5f),
			new SKPoint(0.4f, 0.6f)
		};
		DrawPolygon(bob, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
		DrawPolygon(new SKPoint[3]
		{
			new SKPoint(0.5f, 0.5f),
			new SKPoint(0f, 0.5f),
			new SKPoint(0.5f, 0f)
		}, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
	}
}

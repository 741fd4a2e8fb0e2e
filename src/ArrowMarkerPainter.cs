/*
 * Draws an open frame of three foreground lines, two foreground triangles lying on its horizontal
 * edge at y 0.45, and a header-colored triangle beside that edge.
 */
using OpenTK.Graphics.OpenGL;
using SkiaSharp;

internal sealed class ArrowMarkerPainter : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawLine(0.05f, 0.45f, 0.05f, 0.95f, ForegroundColor(), 2f);
		DrawLine(0.95f, 0.45f, 0.95f, 0.95f, ForegroundColor(), 2f);
		DrawLine(0.05f, 0.45f, 0.95f, 0.45f, ForegroundColor(), 2f);
		// The two triangles meet at x 0.5, and each reaches 0.2 past the edge at its outer end.
		DrawPolygon(new SKPoint[]
		{
		new SKPoint(0.05f, 0.45f),
		new SKPoint(0.5f, 0.45f),
		new SKPoint(0.05f, 0.65f)
		}, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
		DrawPolygon(new SKPoint[]
		{
		new SKPoint(0.5f, 0.45f),
		new SKPoint(0.95f, 0.45f),
		new SKPoint(0.95f, 0.65f)
		}, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
		// Its apex at (0.7, 0.4) stops 0.05 short of the y 0.45 edge.
		DrawPolygon(new SKPoint[]
		{
		new SKPoint(0.45f, 0.05f),
		new SKPoint(0.95f, 0.05f),
		new SKPoint(0.7f, 0.4f)
		}, ThemeConfig.GetHeaderFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
	}
}

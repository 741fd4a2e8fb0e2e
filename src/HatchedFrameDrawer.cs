/*
 * Draws a frame with sides at x 0.05 and 0.95, a top edge at y 0.05 and a crossbar at y 0.45. Four
 * unfilled triangles are drawn with line width 1 and a style string from resources. Two sit under
 * the top edge and two under the crossbar, with their right angles at the left and right sides.
 */
using SkiaSharp;

internal sealed class HatchedFrameDrawer : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawLine(0.05f, 0.05f, 0.05f, 0.95f, ForegroundColor(), 2);
		DrawLine(0.95f, 0.05f, 0.95f, 0.95f, ForegroundColor(), 2);
		DrawLine(0.05f, 0.05f, 0.95f, 0.05f, ForegroundColor(), 2);
		DrawLine(0.05f, 0.45f, 0.95f, 0.45f, ForegroundColor(), 2);
		DrawPolygon(new SKPoint[] { new SKPoint(0.05f, 0.05f), new SKPoint(0.5f, 0.05f), new SKPoint(0.05f, 0.25f) }, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1);
		DrawPolygon(new SKPoint[] { new SKPoint(0.05f, 0.45f), new SKPoint(0.5f, 0.45f), new SKPoint(0.05f, 0.65f) }, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1);
		DrawPolygon(new SKPoint[] { new SKPoint(0.5f, 0.05f), new SKPoint(0.95f, 0.05f), new SKPoint(0.95f, 0.25f) }, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1);
		DrawPolygon(new SKPoint[] { new SKPoint(0.5f, 0.45f), new SKPoint(0.95f, 0.45f), new SKPoint(0.95f, 0.65f) }, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1);
	}
}

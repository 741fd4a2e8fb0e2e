/*
 * Draws a gray rectangle and then a light-gray eight-point U-shaped polygon that spans the unit
 * square. Because the polygon is drawn second, it lies over the rectangle.
 */
using System.Text;
using SkiaSharp;

internal sealed class PolygonShape : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawRectangle(0.1f, 0.5f, 0.8f, 0.4f, SKColors.Gray, false, 1f);
		DrawPolygon(new SKPoint[8]
		{
			new SKPoint(0f, 0f),
			new SKPoint(0.2f, 0f),
			new SKPoint(0.2f, 0.8f),
			new SKPoint(0.8f, 0.8f),
			new SKPoint(0.8f, 0f),
			new SKPoint(1f, 0f),
			new SKPoint(1f, 1f),
			new SKPoint(0f, 1f)
		}, SKColors.LightGray, false, ResourceStrings.GetString(1582508818), 1f);
	}
}

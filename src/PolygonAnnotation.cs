/*
 * InitData passes the four corners of the square from (0.2, 0.2) to (0.8, 0.8), in order, to
 * DrawHorizontalLine with the X-line color.
 */
using SkiaSharp;

internal sealed class PolygonAnnotation : CanvasBase
{
	protected override void InitData()
	{
		base.DrawHorizontalLine(new SKPoint[4]
		{
			new SKPoint(0.2f, 0.2f),
			new SKPoint(0.8f, 0.2f),
			new SKPoint(0.8f, 0.8f),
			new SKPoint(0.2f, 0.8f)
		}, base.GetXLineColor(), false, ResourceStrings.GetString(1582508818), 1f);
	}
}

/// <summary>
/// Draws a fixed figure with points between 0 and 1: a dot and a triangle in the header fill colour
/// and a red horizontal line.
/// </summary>
internal sealed class ShapeDemo2 : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawDot(new SkiaSharp.SKPoint(0.2f, 0.8f), 1.1f, ThemeConfig.GetHeaderFillColor(), true);
		DrawLine(0f, 0.1f, 1f, 0.1f, SkiaSharp.SKColors.Red, 1f);
		DrawPolygon(new SkiaSharp.SKPoint[3]
		{
			new SkiaSharp.SKPoint(0.8f, 0.1f),
			new SkiaSharp.SKPoint(1f, 0.4f),
			new SkiaSharp.SKPoint(0.6f, 0.4f)
		}, ThemeConfig.GetHeaderFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
	}
}

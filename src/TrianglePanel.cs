/// <summary>
/// Draws five filled triangles, all with the same flag, resource string and 1f arguments, then a
/// red line of width 2f. The four accent triangles together fill the region bounded by (0,0),
/// (0.8,0), (0.8,0.3), (0.3,0.6), (0.3,1) and (0,1). The light grey fifth shares the edge
/// (0.3,0.6)–(0.8,0.3) with the second, and the red line is drawn last, along that edge.
/// </summary>
internal sealed class TrianglePanel : CanvasBase
{
	protected override void DrawContent()
	{
		DrawPolygon(new SkiaSharp.SKPoint[3]
		{
			new SkiaSharp.SKPoint(0f, 0f),
			new SkiaSharp.SKPoint(0.8f, 0f),
			new SkiaSharp.SKPoint(0.8f, 0.3f)
		}, ThemeConfig.GetAccentFillColor(), true, ResourceStrings.GetString(1582529214), 1f);
		DrawPolygon(new SkiaSharp.SKPoint[3]
		{
			new SkiaSharp.SKPoint(0f, 0f),
			new SkiaSharp.SKPoint(0.8f, 0.3f),
			new SkiaSharp.SKPoint(0.3f, 0.6f)
		}, ThemeConfig.GetAccentFillColor(), true, ResourceStrings.GetString(1582529214), 1f);
		DrawPolygon(new SkiaSharp.SKPoint[3]
		{
			new SkiaSharp.SKPoint(0f, 0f),
			new SkiaSharp.SKPoint(0.3f, 0.6f),
			new SkiaSharp.SKPoint(0f, 1f)
		}, ThemeConfig.GetAccentFillColor(), true, ResourceStrings.GetString(1582529214), 1f);
		DrawPolygon(new SkiaSharp.SKPoint[3]
		{
			new SkiaSharp.SKPoint(0f, 1f),
			new SkiaSharp.SKPoint(0.3f, 0.6f),
			new SkiaSharp.SKPoint(0.3f, 1f)
		}, ThemeConfig.GetAccentFillColor(), true, ResourceStrings.GetString(1582529214), 1f);
		DrawPolygon(new SkiaSharp.SKPoint[3]
		{
			new SkiaSharp.SKPoint(0.8f, 0.8f),
			new SkiaSharp.SKPoint(0.8f, 0.3f),
			new SkiaSharp.SKPoint(0.3f, 0.6f)
		}, SkiaSharp.SKColors.LightGray, true, ResourceStrings.GetString(1582529214), 1f);
		DrawLine(0.3f, 0.6f, 0.8f, 0.3f, SkiaSharp.SKColors.Red, 2f);
	}
}

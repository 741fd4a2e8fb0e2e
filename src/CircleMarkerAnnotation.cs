/*
 * InitData makes three DrawVerticalLine calls, all in the header fill color, from (0.2, 0.15),
 * (0.8, 0.15) and (0.5, 0.6).
 */
using SkiaSharp;

internal sealed class CircleMarkerAnnotation : CanvasBase
{
	protected override void InitData()
	{
		base.DrawVerticalLine(new SKPoint(0.2f, 0.15f), 0.3f, ThemeConfig.GetHeaderFillColor(), false);
		base.DrawVerticalLine(new SKPoint(0.8f, 0.15f), 0.3f, ThemeConfig.GetHeaderFillColor(), false);
		base.DrawVerticalLine(new SKPoint(0.5f, 0.6f), 0.3f, ThemeConfig.GetHeaderFillColor(), false);
	}
}

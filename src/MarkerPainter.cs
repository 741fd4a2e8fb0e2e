/*
 * Draws a Y-shaped marker from three lines that meet at (0.5, 0.6). It then draws a
 * header-coloured circle on each line end, last, so the circle lies over the lines.
 */
using SkiaSharp;

internal sealed class MarkerPainter : CanvasBase
{
	protected override void Draw()
	{
		DrawLine(0.2f, 0.15f, 0.5f, 0.6f, SKColors.DarkRed, 2f);
		DrawLine(0.8f, 0.15f, 0.5f, 0.6f, SKColors.LightGray, 2f);
		DrawLine(0.5f, 0.6f, 0.5f, 1f, SKColors.LightGray, 2f);
		DrawCircle(new SKPoint(0.2f, 0.15f), 0.3f, ThemeConfig.GetHeaderFillColor(), false);
		DrawCircle(new SKPoint(0.8f, 0.15f), 0.3f, ThemeConfig.GetHeaderFillColor(), false);
		DrawCircle(new SKPoint(0.5f, 0.6f), 0.3f, ThemeConfig.GetHeaderFillColor(), false);
	}
}

/*
 * Draws a dot at (1, 1) in the accent fill colour and two dark red lines ending at x 1.
 */
using SkiaSharp;

internal sealed class PointSupportDrawer : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawDot(new SKPoint(1, 1), 1.8f, ThemeConfig.GetAccentFillColor(), false);
		DrawLine(0.6f, 0.1f, 1, 0.1f, SKColors.DarkRed, 2);
		DrawLine(0.4f, 0.3f, 1, 0.3f, SKColors.DarkRed, 2);
	}
}

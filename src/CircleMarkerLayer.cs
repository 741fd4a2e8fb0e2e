/*
 * Draws a Y-shaped icon: two arms from the upper corners meet at a junction above a vertical stem,
 * with header-colored dots on the arm tips and the junction.
 */
using SkiaSharp;

internal sealed class CircleMarkerLayer : CanvasBase
{
	protected override void DrawIcon()
	{
		DrawLine(0.2f, 0.15f, 0.5f, 0.6f, ThemeConfig.GetBorderFillColor(), 2.0f);
		DrawLine(0.8f, 0.15f, 0.5f, 0.6f, ThemeConfig.GetBorderFillColor(), 2.0f);
		DrawLine(0.5f, 0.6f, 0.5f, 1.0f, ThemeConfig.GetBorderFillColor(), 2.0f);
		// The dots come after the lines so they are painted over the line ends.
		DrawDot(new SKPoint(0.2f, 0.15f), 0.3f, ThemeConfig.GetHeaderFillColor(), false);
		DrawDot(new SKPoint(0.8f, 0.15f), 0.3f, ThemeConfig.GetHeaderFillColor(), false);
		DrawDot(new SKPoint(0.5f, 0.6f), 0.3f, ThemeConfig.GetHeaderFillColor(), false);
	}
}

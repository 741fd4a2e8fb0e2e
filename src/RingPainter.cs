/*
 * Draws two accent lines, a diagonal stroke, and a ring made by painting a background disc inside
 * a primary one.
 */
using SkiaSharp;

internal sealed class RingPainter : CanvasBase
{
	protected override void Draw()
	{
		for (int i = 0; i < 2; i++)
		{
			DrawLine(0.15f, 1f - (float)i * 0.18f, 1f, 1f - (float)i * 0.18f, ThemeConfig.GetAccentFillColor(), 2f);
		}
		DrawLine(0.9f, 0.9f, 0.6f, 0.6f, GetPrimaryColor(), 2f);
		FillEllipse(GetPrimaryColor(), 0.2f, 0.2f, 0.6f, 0.6f);
		FillEllipse(GetBackgroundColor(), 0.3f, 0.3f, 0.4f, 0.4f);
	}
}

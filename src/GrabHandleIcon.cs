/*
 * Draws an accent-filled triangle in the upper left, plus a gray ring centered at (0.6, 0.6) with
 * a gray cross through that center from 0.45 to 0.75 on both axes.
 */
using SkiaSharp;

internal sealed class GrabHandleIcon : CanvasBase
{
	protected override void DrawCanvas()
	{
		SKPoint[] pts = new SKPoint[3]
		{
			new SKPoint(0.1f, 0.1f),
			new SKPoint(0.8f, 0.1f),
			new SKPoint(0.1f, 0.7f)
		};
		DrawPolygon(pts, ThemeConfig.GetAccentFillColor(), true, ResourceStrings.GetString(1582528879), 1f);
		DrawRing(new SKPoint(0.6f, 0.6f), 0.7f, SKColors.Gray, 1f);
		DrawLine(0.45f, 0.6f, 0.75f, 0.6f, SKColors.Gray, 1f);
		DrawLine(0.6f, 0.45f, 0.6f, 0.75f, SKColors.Gray, 1f);
	}
}

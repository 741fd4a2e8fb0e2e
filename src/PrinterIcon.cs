/*
 * Paints layered gray and light-gray rectangles, dark stroke lines forming a crossed shape, two
 * green lines meeting low in the middle and a gray dot at that point; later calls paint over
 * earlier ones.
 */
using SkiaSharp;

internal sealed class PrinterIcon : IconDrawer
{
	protected override void OnPaintContent()
	{
		GetContrastColor();
		DrawRectangle(0.2f, 0.1f, 0.6f, 0.6f, SKColors.LightGray, false, 1f);
		DrawLine(0.4f, 0.3f, 0.4f, 0.5f, ColorPalette.GetStrokePaint(), 1f);
		DrawLine(0.6f, 0.3f, 0.6f, 0.5f, ColorPalette.GetStrokePaint(), 1f);
		DrawLine(0.4f, 0.3f, 0.6f, 0.45f, ColorPalette.GetStrokePaint(), 1f);
		DrawLine(0.6f, 0.3f, 0.4f, 0.45f, ColorPalette.GetStrokePaint(), 1f);
		DrawRectangle(0.25f, 0.65f, 0.5f, 0.1f, ColorPalette.GetStrokePaint(), false, 1f);
		DrawLine(0.25f, 0.6f, 0.25f, 0.7f, SKColors.Gray, 1f);
		DrawLine(0.75f, 0.6f, 0.75f, 0.7f, SKColors.Gray, 1f);
		DrawRectangle(0.35f, 0.15f, 0.3f, 0.15f, SKColors.Gray, false, 1f);
		DrawRectangle(0.25f, 0.25f, 0.5f, 0.05f, SKColors.Gray, false, 1f);
		DrawRectangle(0.2f, 0.7f, 0.6f, 0.25f, SKColors.Gray, false, 1f);
		DrawRectangle(0.3f, 0.7f, 0.4f, 0.2f, SKColors.LightGray, false, 1f);
		DrawLine(0.5f, 0.9f, 0.66f, 0.7f, SKColors.LightGreen, 0.5f);
		DrawLine(0.5f, 0.9f, 0.6f, 0.7f, SKColors.LimeGreen, 0.5f);
		DrawDot(new SKPoint(0.5f, 0.9f), 0.1f, SKColors.Gray, false);
	}
}

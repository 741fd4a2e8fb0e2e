/*
 * Draws a dot at (0.5, 0.5), a line across it from x 0.1 to 0.9, then a red line over its left
 * half.
 */
using SkiaSharp;

internal sealed class CircleLineDemo : IconDrawer {
	protected override void OnPaintContent() {
		DrawDot(new SKPoint(0.5f, 0.5f), 0.8f, ColorPalette.GetStrokePaint(), false);
		DrawLine(0.1f, 0.5f, 0.9f, 0.5f, GetInverseContrastColor(), 1f);
		DrawLine(0.1f, 0.5f, 0.5f, 0.5f, SKColors.Red, 1f);
	}
}

/*
 * Draws a callout icon as three thick light-grey strokes, then redraws the first stroke thinly in
 * the selected color and puts a dot at its upper end.
 */
using SkiaSharp;

internal sealed class CalloutDrawing : IconDrawer
{
	protected override void OnPaintContent()
	{
		SkiaSharp.SKColor color = new SkiaSharp.SKColor(200, 200, 200);
		DrawLine(0.7f, 0.2f, 0.35f, 0.5f, color, 4f);
		DrawLine(0.35f, 0.5f, 0.35f, 1f, color, 4f);
		DrawLine(0f, 0.95f, 0.7f, 0.95f, color, 4f);
		DrawLine(0.7f, 0.2f, 0.35f, 0.5f, ColorPalette.GetSelectedColor(), 1f);
		DrawDot(new SkiaSharp.SKPoint(0.7f, 0.2f), 0.4f, ColorPalette.GetSelectedColor(), false);
	}
}

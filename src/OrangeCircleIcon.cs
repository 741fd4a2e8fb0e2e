/*
 * Draws a stroke-colored dot at the center, then an orange arc sweeping 0 to 180 over it.
 */
using SkiaSharp;

internal sealed class OrangeCircleIcon : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawDot(new SKPoint(0.5f, 0.5f), 0.8f, ColorPalette.GetStrokePaint(), false);
		DrawArc(SKColors.Orange, 0.1f, 0.3f, 0.8f, 0.4f, 0f, 180f, false, 1f);
	}
}

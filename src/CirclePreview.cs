/*
 * Paints one dot at the centre (0.5, 0.5) of the icon's unit space, with size argument 0.9. Its
 * colour is the palette stroke paint with its channels offset by 30.
 */
using SkiaSharp;

internal sealed class CirclePreview : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30), false);
	}
}

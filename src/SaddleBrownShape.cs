/*
 * Paints an icon from a stroked 180-degree arc with a flat saddle-brown filled oval drawn after
 * it.
 */
using SkiaSharp;
using System.Buffers;
using System.Numerics;

internal sealed class SaddleBrownShape : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawArc(ColorPalette.GetStrokePaint(), 0.1f, 0.1f, 0.8f, 0.8f, 0f, 180f, false, 1f);
		DrawFilledOval(SKColors.SaddleBrown, 0.1f, 0.35f, 0.8f, 0.3f);
	}
}

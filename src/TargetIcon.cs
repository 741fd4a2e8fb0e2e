/*
 * Draws a contrast-colored oval, then an inverse-colored dot and a smaller contrast dot centered
 * on it, giving rings.
 */
using SkiaSharp;

internal sealed class TargetIcon : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawFilledOval(GetContrastColor(), 0f, 0.15f, 1f, 0.7f);
		DrawDot(new SKPoint(0.5f, 0.5f), 0.55f, GetInverseContrastColor(), false);
		DrawDot(new SKPoint(0.5f, 0.5f), 0.35f, GetContrastColor(), false);
	}
}

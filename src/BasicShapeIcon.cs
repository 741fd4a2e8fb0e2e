/*
 * Draws an icon of the number 7 in the theme's accent fill color.
 */
using SkiaSharp;

internal sealed class BasicShapeIcon : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawNumber(7, ThemeConfig.GetAccentFillColor());
	}
}

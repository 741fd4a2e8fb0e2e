/*
 * Draws a full 360-degree arc and a rectangle, both in the theme accent color, onto the canvas.
 */
using OpenTK.Graphics.OpenGL;
using SkiaSharp;

internal sealed class ArcPainter : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawArc(ThemeConfig.GetAccentColor(), 0.3f, 0.1f, 0.4f, 0.8f, 0f, 360f, 2f);
		DrawRectangle(0.1f, 0.5f, 0.8f, 0.5f, ThemeConfig.GetAccentColor(), false, 1f);
	}
}

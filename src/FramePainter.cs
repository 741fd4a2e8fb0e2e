/*
 * Layers an accent 180-degree sector, a red line at y 0.5, a rectangle in the accent shade offset
 * by 30, and then a foreground arc tracing the sector.
 */
using OpenTK.Graphics.OpenGL;
using SkiaSharp;

internal sealed class FramePainter : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawSector(ThemeConfig.GetAccentFillColor(), 0f, 0f, 1f, 1f, 180f, 180f, false, 1f);
		DrawLine(0f, 0.5f, 1f, 0.5f, SKColors.Red, 1f);
		DrawRectangle(0f, 0.5f, 1f, 0.5f, BitmapHelpers.OffsetColorBy(ThemeConfig.GetAccentFillColor(), 30), false, 1f);
		DrawArc(this.ForegroundColor(), 0f, 0f, 1f, 1f, 180f, 180f, this.OutlineStrokeWidth);
	}
}

/*
 * Clears the canvas to the inverse colour, then draws two purple lines that meet at (0.2, 0.8).
 */
using SkiaSharp;

internal sealed class SelectionDrawer : CanvasBase
{
	protected override void DrawCanvas()
	{
		Canvas.Clear(InverseColor());
		DrawLine(0.2f, 0.2f, 0.2f, 0.8f, SKColors.Purple, 2);
		DrawLine(0.8f, 0.8f, 0.2f, 0.8f, SKColors.Purple, 2);
	}
}

/// <summary>
/// Draws an X between 0.15 and 0.85; each stroke is a width-5 foreground line with a width-3 red
/// line drawn over it.
/// </summary>
internal sealed class CrossPreview : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawLine(0.15f, 0.15f, 0.85f, 0.85f, ForegroundColor(), 5f);
		DrawLine(0.85f, 0.15f, 0.15f, 0.85f, ForegroundColor(), 5f);
		DrawLine(0.15f, 0.15f, 0.85f, 0.85f, SkiaSharp.SKColors.Red, 3f);
		DrawLine(0.85f, 0.15f, 0.15f, 0.85f, SkiaSharp.SKColors.Red, 3f);
	}
}

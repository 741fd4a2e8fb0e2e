/// <summary>
/// Draws one dot at the canvas centre, filled with the accent colour offset by 30.
/// </summary>
internal sealed class DefaultPlacement : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawDot(new SkiaSharp.SKPoint(0.5f, 0.5f), 0.9f, BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30), true);
	}
}

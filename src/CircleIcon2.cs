internal sealed class CircleIcon2 : IconDrawer
{
	/// <summary>
	/// The red dot at (0.45, 0.45) is the centre of the 0.9-wide square. It is drawn after the
	/// square so it stays on top.
	/// </summary>
	protected override void OnPaintContent()
	{
		DrawRectangle(0f, 0f, 0.9f, 0.9f, GetContrastColor(), true, 1f);
		DrawDot(new SkiaSharp.SKPoint(0.45f, 0.45f), 0.2f, SkiaSharp.SKColors.Red, false);
	}
}

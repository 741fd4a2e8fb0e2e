/*
 * Paints an icon: a centred vertical line between two outlined full-width bands, one at each end.
 */
#nullable disable

internal sealed class DefaultGradientStyle : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawLine(0.5f, 0.2f, 0.5f, 0.8f, ColorPalette.GetForegroundColor(), 2f);
		DrawRectangle(0f, 0f, 1f, 0.2f, ColorPalette.GetStrokePaint(), false, 1f);
		DrawRectangle(0f, 0.7f, 1f, 0.3f, ColorPalette.GetStrokePaint(), false, 1f);
	}
}

/// <summary>
/// Paints the placeholder as a cube bottom using the accent fill color, that color offset by 30,
/// and the base color.
/// </summary>
internal sealed class PlaceholderPainter : CanvasBase
{
	protected override void DrawPlaceholder()
	{
		DrawCubeBottom(BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30), ThemeConfig.GetAccentFillColor(), BaseColor());
	}
}

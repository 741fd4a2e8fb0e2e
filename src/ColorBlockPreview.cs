/// <summary>
/// Draws a cube top from the accent fill color and two copies of it offset by 60 and 30.
/// </summary>
internal sealed class ColorBlockPreview : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawCubeTop(BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 60), ThemeConfig.GetAccentFillColor(), BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30));
	}
}

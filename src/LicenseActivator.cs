/// <summary>
/// Overrides the canvas drawing step to draw the number 5 in the theme's accent fill color.
/// </summary>
internal sealed class LicenseActivator : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawNumber(5, ThemeConfig.GetAccentFillColor());
	}
}

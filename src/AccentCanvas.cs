/// <summary>
/// Overrides DrawCanvas to call DrawNumber with 6 and the theme's accent fill color.
/// </summary>
internal sealed class AccentCanvas : CanvasBase
{
	protected override void DrawCanvas()
	{
		this.DrawNumber(6, ThemeConfig.GetAccentFillColor());
	}
}

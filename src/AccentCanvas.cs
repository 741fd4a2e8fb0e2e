/// <summary>
/// Canvas drawn with the theme accent fill colour.
/// </summary>
internal sealed class AccentCanvas : CanvasBase
{
	protected override void __n48766b38cd5f3c43dec8519c()
	{
		this.DrawNumber(6, ThemeConfig.GetAccentFillColor());
	}
}

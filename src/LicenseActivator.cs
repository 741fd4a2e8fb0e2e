internal sealed class LicenseActivator : CanvasBase
{
	/// <summary>
	/// Calls DrawNumber with 5 and the theme's accent fill colour.
	/// </summary>
	protected override void __n48766b38cd5f3c43dec8519c()
	{
		DrawNumber(5, ThemeConfig.GetAccentFillColor());
	}
}

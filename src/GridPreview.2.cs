/// <summary>
/// Draws a header-colored diagonal line, then an accent-colored rectangle over it.
/// </summary>
internal sealed class GridPreview : CanvasBase
{
	protected override void __n48766b38cd5f3c43dec8519c()
	{
		DrawLine(0.1f, 0.6f, 0.6f, 0.1f, ThemeConfig.GetHeaderFillColor(), 2f);
		DrawRectangle(0.25f, 0.25f, 0.5f, 0.5f, ThemeConfig.GetAccentFillColor(), true, 2f);
	}
}

/// <summary>
/// Its only content is one inherited DrawNumber call with 13 and the theme's accent fill colour.
/// </summary>
internal sealed class FillPanel : CanvasBase
{
	protected override void DrawContent()
	{
		DrawNumber(13, ThemeConfig.GetAccentFillColor());
	}
}

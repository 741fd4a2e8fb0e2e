/// <summary>
/// Paints its icon as a numbered dot, argument 14, in stroke paint.
/// </summary>
internal sealed class IconSetup : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawNumberedDot(14, ColorPalette.GetStrokePaint());
	}
}

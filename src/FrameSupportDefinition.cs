/// <summary>
/// Paints its icon content as one numbered dot in the palette's stroke paint.
/// </summary>
internal sealed class FrameSupportDefinition : IconDrawer
{
	protected override void OnPaintContent()
	{
		this.DrawNumberedDot(13, ColorPalette.GetStrokePaint());
	}
}

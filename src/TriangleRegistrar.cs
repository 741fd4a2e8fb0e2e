/// <summary>
/// Paints its icon content as a numbered dot showing 9, drawn with the palette's stroke paint.
/// </summary>
internal sealed class TriangleRegistrar : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawNumberedDot(9, ColorPalette.GetStrokePaint());
	}
}

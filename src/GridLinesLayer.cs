/// <summary>
/// Paints the icon in unit coordinates: a stem from y 0.2 to 1, two short posts joined by diagonals
/// that meet the stem at 0.65, a thicker secondary-colour line near the bottom, and an outline
/// rectangle over the top band.
/// </summary>
internal sealed class GridLinesLayer : IconDrawer
{
	protected override void OnPaintContent()
	{
		base.DrawLine(0.5f, 0.2f, 0.5f, 1f, ColorPalette.GetPrimaryColor(), 2f);
		base.DrawLine(0.2f, 0.2f, 0.2f, 0.35f, ColorPalette.GetPrimaryColor(), 2f);
		base.DrawLine(0.8f, 0.2f, 0.8f, 0.35f, ColorPalette.GetPrimaryColor(), 2f);
		base.DrawLine(0.2f, 0.35f, 0.5f, 0.65f, ColorPalette.GetPrimaryColor(), 2f);
		base.DrawLine(0.8f, 0.35f, 0.5f, 0.65f, ColorPalette.GetPrimaryColor(), 2f);
		base.DrawLine(0f, 0.95f, 1f, 0.95f, ColorPalette.GetSecondaryColor(), 3f);
		base.DrawRectangle(0f, 0f, 1f, 0.2f, ColorPalette.GetStrokePaint(), false, 1f);
	}
}

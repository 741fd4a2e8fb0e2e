/*
 * Paints three stroke-paint dots and two right-pointing triangles in unit coordinates, each
 * triangle drawn with the same string-table lookup argument.
 */
using SkiaSharp;

internal sealed class MarkerShapesLayer : IconDrawer
{
	protected override void OnPaintContent()
	{
		base.DrawDot(new SKPoint(0.2f, 0.3f), 0.35f, ColorPalette.GetStrokePaint(), true);
		base.DrawDot(new SKPoint(0.2f, 0.7f), 0.35f, ColorPalette.GetStrokePaint(), true);
		base.DrawDot(new SKPoint(0.8f, 0.5f), 0.35f, ColorPalette.GetStrokePaint(), true);
		base.DrawPolygon(new SKPoint[3]
		{
			new SKPoint(0.25f, 0.25f),
			new SKPoint(0.25f, 0.75f),
			new SKPoint(0.75f, 0.5f)
		}, GetInverseContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
		// The inner triangle lies within the outer one, 0.35 to 0.65 against 0.25 to 0.75, and is
		// drawn after it, so its contrast colour sits on top.
		base.DrawPolygon(new SKPoint[3]
		{
			new SKPoint(0.35f, 0.35f),
			new SKPoint(0.35f, 0.66f),
			new SKPoint(0.65f, 0.5f)
		}, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
	}
}

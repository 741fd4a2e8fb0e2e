/// <summary>
/// Paints the primary text in the contrast colour, then a thin strip near the bottom at height 0.8
/// to 0.9, then a three-point polygon in the header fill colour, using unit coordinates from 0 to
/// 1.
/// </summary>
internal sealed class ArrowIcon2 : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawText(GetContrastColor(), primaryText, 0f, 0f, 1f, false);
		DrawRectangle(0.1f, 0.8f, 0.8f, 0.1f, GetContrastColor(), false, 1f);
		SkiaSharp.SKPoint[] positions = new SkiaSharp.SKPoint[3]
		{
			new SkiaSharp.SKPoint(0.45f, 0.45f),
			new SkiaSharp.SKPoint(0.95f, 0.45f),
			new SkiaSharp.SKPoint(0.7f, 0.8f)
		};
		SkiaSharp.SKColor color = ColorPalette.GetHeaderFillColor();
		bool useColorFromIcons = false;
		string text = EncodedStringTable.LookupString(-2032505798);
		float penWidth = 1f;
		DrawPolygon(positions, color, useColorFromIcons, text, penWidth);
	}
}

/// <summary>
/// Paints a filled grey square from 0.2 to 0.8, then two polygons in the stroke colour in unit
/// coordinates. The first is a four-point slanted bar running from the top-right corner toward the
/// square's centre. The second is a triangle filling the top-right corner, from (0.5, 0) across to
/// (1, 0) and down to (1, 0.5).
/// </summary>
internal sealed class ArrowSymbol : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawRectangle(0.2f, 0.2f, 0.6f, 0.6f, SkiaSharp.SKColors.Gray, true, 1f);
		SkiaSharp.SKPoint[] array = new SkiaSharp.SKPoint[4]
		{
			new SkiaSharp.SKPoint(0.9f, 0f),
			new SkiaSharp.SKPoint(1f, 0.1f),
			new SkiaSharp.SKPoint(0.5f, 0.6f),
			new SkiaSharp.SKPoint(0.4f, 0.5f)
		};
		SkiaSharp.SKColor color = ColorPalette.GetStrokePaint();
		bool useColorFromIcons = false;
		string text = EncodedStringTable.LookupString(-2032505798);
		float penWidth = 1f;
		DrawPolygon(array, color, useColorFromIcons, text, penWidth);
		array = new SkiaSharp.SKPoint[3]
		{
			new SkiaSharp.SKPoint(0.5f, 0f),
			new SkiaSharp.SKPoint(1f, 0f),
			new SkiaSharp.SKPoint(1f, 0.5f)
		};
		SkiaSharp.SKColor color2 = ColorPalette.GetStrokePaint();
		bool useColorFromIcons2 = false;
		string colorReference = EncodedStringTable.LookupString(-2032505798);
		float penWidth2 = 1f;
		DrawPolygon(array, color2, useColorFromIcons2, colorReference, penWidth2);
	}
}

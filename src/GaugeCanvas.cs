/// <summary>
/// Paints a light gray dot, then a gray arc over it, then a dark gray plus sign on top.
/// </summary>
internal sealed class GaugeCanvas : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawDot(new SkiaSharp.SKPoint(0.5f, 0.5f), 0.8f, SkiaSharp.SKColors.LightGray, false);
		DrawArc(SkiaSharp.SKColors.Gray, 0.1f, 0.1f, 0.8f, 0.8f, 0f, 180f, false, 1f);
		DrawPlus(0.75f, 0.25f, SkiaSharp.SKColors.DarkGray, 3f);
	}
}

using SkiaSharp;

internal sealed class BasicShapeIcon : CanvasBase
{
	protected override void __n48766b38cd5f3c43dec8519c()
	{
		// This icon is only the number 7, in the accent colour.
		DrawNumber(7, ThemeConfig.GetAccentFillColor());
	}
}

/*
 * Draws a fixed icon from four connectors in the theme's border and header colours: three
 * horizontal bars of different lengths at heights 0.3, 0.6 and 0.9, and one vertical bar near the
 * left at x 0.15.
 */
using SkiaSharp;

sealed class SymbolDrawing : CanvasBase
{
	protected override void __n48766b38cd5f3c43dec8519c()
	{
		DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.1f, 0.3f), new SKPoint(0.7f, 0.3f), 0.2f, 0.15f);
		DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.1f, 0.6f), new SKPoint(0.5f, 0.6f), 0.2f, 0.15f);
		DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.1f, 0.9f), new SKPoint(0.9f, 0.9f), 0.2f, 0.15f);
		DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.15f, 0.15f), new SKPoint(0.15f, 0.85f), 0.3f, 0.3f);
	}
}

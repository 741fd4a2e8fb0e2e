/*
 * Paints an icon of two filled dots in the stroke colour, the first with its channels offset by
 * 40, then two overlapping filled rectangles in the contrast colour.
 */
using SkiaSharp;

#nullable disable

internal sealed class ArcSymbolDrawing : IconDrawer
{
  protected override void OnPaintContent()
  {
    this.DrawDot(new SKPoint(0.55f, 0.33f), 0.66f, DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 40), true);
    this.DrawDot(new SKPoint(0.33f, 0.5f), 0.66f, ColorPalette.GetStrokePaint(), true);
    this.DrawRectangle(0.3f, 0.6f, 0.4f, 0.3f, this.GetContrastColor(), true, 1f);
    this.DrawRectangle(0.45f, 0.45f, 0.4f, 0.3f, this.GetContrastColor(), true, 1f);
  }
}

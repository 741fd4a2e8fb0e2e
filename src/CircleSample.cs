/*
 * Draws an accent dot at the center, a foreground arc, and two full-height vertical lines: a
 * transparent one at 0.5 and a red one at 0.6.
 */
using SkiaSharp;

#nullable disable
internal sealed class CircleSample : CanvasBase
{
  protected override void DrawCanvas()
  {
    this.DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, ThemeConfig.GetAccentFillColor(), false);
    this.DrawArc(this.ForegroundColor(), 0.05f, 0.05f, 0.9f, 0.9f, 110f, 320f, this.OutlineStrokeWidth);
    this.DrawLine(0.5f, 0.0f, 0.5f, 1f, SKColors.Transparent, 4f);
    this.DrawLine(0.6f, 0.0f, 0.6f, 1f, SKColors.Red, 1f);
  }
}

/*
 * Draws an accent rectangle, a bent border-colored line, a header-colored baseline and a
 * foreground cross.
 */
using SkiaSharp;

#nullable disable
internal sealed class ShapeLinesSample : CanvasBase
{
  protected override void DrawCanvas()
  {
    this.DrawRectangle(0.5f, 0.0f, 0.5f, 0.4f, ThemeConfig.GetAccentFillColor(), false, 1f);
    // This starts at the rectangle's corner (0.5, 0.4), then the next line drops from (0.35, 0.5)
    // to the bottom edge.
    this.DrawLine(0.5f, 0.4f, 0.35f, 0.5f, ThemeConfig.GetBorderFillColor(), 3f);
    this.DrawLine(0.35f, 0.5f, 0.35f, 1f, ThemeConfig.GetBorderFillColor(), 3f);
    this.DrawLine(0.0f, 0.95f, 0.7f, 0.95f, ThemeConfig.GetHeaderFillColor(), 3f);
    // These two lines cross at (0.2, 0.2), each reaching 0.2 on either side of it.
    this.DrawLine(0.2f, 0.0f, 0.2f, 0.4f, this.ForegroundColor(), 3f);
    this.DrawLine(0.0f, 0.2f, 0.4f, 0.2f, this.ForegroundColor(), 3f);
  }
}

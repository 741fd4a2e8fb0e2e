/*
 * Two small canvas scenes: one draws a red ring, an accent dot and a thinner foreground ring, the
 * other a border-colored rectangle under an accent dot.
 */
using SkiaSharp;

internal sealed class ColorRingScene : CanvasBase
{
  protected override void OnDraw()
  {
    DrawArc(SKColors.Red, 0.05f, -0.1f, 0.9f, 0.9f, 0f, 360f, 1f);
    DrawDot(new SKPoint(0.5f, 0.1f), 0.9f, ThemeConfig.GetAccentFillColor(), false);
    DrawArc(ForegroundColor(), 0.05f, -0.35f, 0.9f, 0.9f, 0f, 360f, 0.5f);
  }
}

internal sealed class TopPointScene : CanvasBase
{
  protected override void OnDraw()
  {
    DrawRectangle(0.1f, 0.6f, 0.8f, 0.6f, ThemeConfig.GetBorderFillColor(), false, 1f);
    DrawDot(new SKPoint(0.5f, 0.4f), 0.8f, ThemeConfig.GetAccentFillColor(), false);
  }
}

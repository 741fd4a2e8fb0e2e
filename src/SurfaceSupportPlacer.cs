/*
 * Draws a fixed four-corner polygon in unit coordinates using the inverse and accent fill colors.
 * It then draws a dot of size 0.25 in the foreground color at each corner.
 */
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal sealed class SurfaceSupportPlacer : CanvasBase
{
  protected override void Draw()
  {
    float num = 0.25f;
    SKPoint[] points = new SKPoint[4]
    {
      new SKPoint(0.1f, 0.1f),
      new SKPoint(0.9f, 0.3f),
      new SKPoint(0.8f, 0.8f),
      new SKPoint(0.2f, 0.5f)
    };
    this.DrawPolygon(((IEnumerable<SKPoint>) points).ToArray<SKPoint>(), this.InverseColor(), true, BitmapHelpers.ToHexString(ThemeConfig.GetAccentFillColor()), 2f);
    foreach (SKPoint point in points)
      this.DrawDot(point, num, this.ForegroundColor(), false);
  }
}

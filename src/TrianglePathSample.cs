/*
 * Outlines three points in red at width 2, then draws the base class's tick marks over them.
 */
using SkiaSharp;

#nullable disable
internal sealed class TrianglePathSample : CanvasBase
{
  protected override void DrawCanvas()
  {
    SKPoint[] points = new SKPoint[3]
    {
      new SKPoint(0.1f, 0.1f),
      new SKPoint(0.9f, 0.9f),
      new SKPoint(0.1f, 0.95f)
    };
    this.DrawOutline(points, SKColors.Red, 2f);
    this.DrawTickMarks();
  }
}

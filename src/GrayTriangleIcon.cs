/*
 * Draws a small icon: a gray dot grid as backdrop, then a triangular arrowhead and a diagonal
 * shaft in the inverse color.
 */
using Skia = SkiaSharp;
internal sealed class GrayTriangleIcon : CanvasBase
{
    protected override void DrawCanvas()
    {
        // 绘制像素边框背景
        this.DrawDotGrid(Skia.SKColors.Gray, this.OutlineStrokeWidth);

        // 绘制箭头
        Skia.SKPoint[] skarrow = [new Skia.SKPoint(0.4f, 0.4f), new Skia.SKPoint(0.9f, 0.6f), new Skia.SKPoint(0.6f, 0.9f)];
        // The wider gray line goes down first and a narrower, shorter inverse-colored line over
        // it, leaving a gray rim around the shaft.
        this.DrawLine(0.7f, 0.7f, 1.0f, 1.0f, Skia.SKColors.Gray, 3.0f);
        this.DrawPolygon(skarrow, this.InverseColor(), true, ResourceStrings.GetString(1582528879), 1.0f);
        this.DrawLine(0.7f, 0.7f, 0.95f, 0.95f, this.InverseColor(), 2.0f);
    }
}

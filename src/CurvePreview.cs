/// <summary>
/// Draws a fixed preview: a gray five-point polygon in unit coordinates, and two 0.2 by 0.2
/// rectangles. Each rectangle is drawn first in the inverse color at width 1, then in the
/// foreground color at LineWidth.
/// </summary>
internal sealed class CurvePreview : CanvasBase {
    protected override void Draw() {
        DrawPolygon(new SkiaSharp.SKPoint[]{new SkiaSharp.SKPoint(0f, 0f), new SkiaSharp.SKPoint(1f, 0f), new SkiaSharp.SKPoint(0.75f, 0.8f), new SkiaSharp.SKPoint(0.5f, 0.3f), new SkiaSharp.SKPoint(0.25f, 0.8f)}, SkiaSharp.SKColors.Gray, false, ResourceStrings.GetString(1582508818), 1f);
        DrawRectangle(0.15f, 0.7f, 0.2f, 0.2f, InverseColor(), false, 1f);
        DrawRectangle(0.65f, 0.7f, 0.2f, 0.2f, InverseColor(), false, 1f);
        DrawRectangle(0.15f, 0.7f, 0.2f, 0.2f, ForegroundColor(), true, LineWidth);
        DrawRectangle(0.65f, 0.7f, 0.2f, 0.2f, ForegroundColor(), true, LineWidth);
    }
}

/*
 * Paints an icon in fractional coordinates: a dashed rectangle in the contrast colour, then a
 * white-filled triangle crossed by a line toward the bottom-right corner.
 */
using SkiaSharp;

internal sealed class DrawingScene : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDashedLine(0.1f, 0.1f, 0.8f, 0.1f, GetContrastColor(), OutlineWidth);
        DrawDashedLine(0.1f, 0.1f, 0.1f, 0.7f, GetContrastColor(), OutlineWidth);
        DrawDashedLine(0.8f, 0.1f, 0.8f, 0.7f, GetContrastColor(), OutlineWidth);
        DrawDashedLine(0.1f, 0.7f, 0.8f, 0.7f, GetContrastColor(), OutlineWidth);
        SKPoint[] points = new SKPoint[] {
    new SKPoint(0.4f, 0.4f),
    new SKPoint(0.9f, 0.6f),
    new SKPoint(0.6f, 0.9f) };
        // The wider black line goes under the polygon and the narrower white one over it, so a
        // black edge shows around the white stroke and past its end.
        DrawLine(0.7f, 0.7f, 1.0f, 1.0f, SKColors.Black, 3.0f);
        DrawPolygon(points, SKColors.White, true, "&", 1.0f);
        DrawLine(0.7f, 0.7f, 0.95f, 0.95f, SKColors.White, 2.0f);
    }
}

/// <summary>
/// Paints an icon: a 270-degree arc in the stroke paint, retraced in the contrast color, with a
/// vertical and a horizontal center line and two diagonals into the center, plus a red X across the
/// top-right corner.
/// </summary>
internal sealed class ShapeOverlay : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawArc(ColorPalette.GetStrokePaint(), 0.05f, 0.05f, 0.9f, 0.9f, 0f, 270f, false, 1f);
        DrawArcStroke(GetContrastColor(), 0.05f, 0.05f, 0.9f, 0.9f, 0f, 270f, 0.5f);

        DrawLine(0.5f, 0.1f, 0.5f, 0.9f, GetContrastColor(), OutlineWidth);
        DrawLine(0.1f, 0.5f, 0.9f, 0.5f, GetContrastColor(), OutlineWidth);
        DrawLine(0.2f, 0.2f, 0.5f, 0.5f, GetContrastColor(), OutlineWidth);
        DrawLine(0.2f, 0.8f, 0.5f, 0.5f, GetContrastColor(), OutlineWidth);

        DrawLine(0.9f, 0, 0.5f, 0.4f, SkiaSharp.SKColors.Red, 2);
        DrawLine(0.5f, 0, 0.9f, 0.4f, SkiaSharp.SKColors.Red, 2);
    }
}

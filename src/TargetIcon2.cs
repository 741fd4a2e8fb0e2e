/// <summary>
/// Icon showing a crosshair target.
/// </summary>
internal sealed class TargetIcon2 : IconDrawer
{
    /// <summary>
    /// Draws the center dot, the outer ring and the cross lines of the target.
    /// </summary>
    protected override void OnPaintContent()
    {
        // Coordinates are fractions of the icon size. The ring starts at 0.05 with a size of 0.9,
        // so it spans 0.05 to 0.95 on both axes.
        DrawDot(new SkiaSharp.SKPoint(0.5f, 0.5f), 0.9f, ColorPalette.GetStrokePaint(), false);
        DrawArcStroke(GetContrastColor(), 0.05f, 0.05f, 0.9f, 0.9f, 0, 360, OutlineWidth);

        DrawLine(0.5f, 0.1f, 0.5f, 0.9f, GetContrastColor(), OutlineWidth);
        DrawLine(0.1f, 0.5f, 0.9f, 0.5f, GetContrastColor(), OutlineWidth);
        // Only two diagonals are drawn, from the upper-left and lower-left points to the centre.
        DrawLine(0.2f, 0.2f, 0.5f, 0.5f, GetContrastColor(), OutlineWidth);
        DrawLine(0.2f, 0.8f, 0.5f, 0.5f, GetContrastColor(), OutlineWidth);
    }
}

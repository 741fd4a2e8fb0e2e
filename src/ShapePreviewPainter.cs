/*
 * Paints a fixed preview icon whenever the base canvas calls OnDraw, layering in order a gray
 * rectangle, two polygons in the theme accent color, a rectangle in the inverse color and a text
 * label in the foreground color.
 */
using SkiaSharp;

internal sealed class ShapePreviewPainter : CanvasBase
{
    #region Methods

    /// <inheritdoc />
    protected override void OnDraw()
    {
        DrawRectangle(0.2f, 0.2f, 0.6f, 0.6f, SKColors.Gray, true, 1f);
        DrawPolygon(new[] { new SKPoint(0.9f, 0f), new SKPoint(1f, 0.1f), new SKPoint(0.5f, 0.6f), new SKPoint(0.4f, 0.5f) },
            ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawPolygon(new[] { new SKPoint(0.5f, 0f), new SKPoint(1f, 0f), new SKPoint(1f, 0.5f) },
            ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawRectangle(-0.1f, 0.4f, 1.2f, 0.6f, InverseColor(), false, 1f);
        DrawLabel(ForegroundColor(), ResourceStrings.GetString(1582532440), 0f, 0.4f, 1f, false);
    }

    #endregion
}

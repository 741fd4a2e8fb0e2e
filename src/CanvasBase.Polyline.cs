using SkiaSharp;

/// <summary>
/// Names the icon painters use: the canvas text (its name), the primary (highlight) and
/// foreground colours, an open polyline drawn like a polygon, and the drawing offset.
/// </summary>
internal partial class CanvasBase
{
    protected SKColor PrimaryColor() => HighlightColor();

    protected SKColor GetForeColor() => ForegroundColor();

    protected void DrawPolyline(SKPoint[] points, SKColor color, bool outline, string outlineColor, float outlineWidth) => DrawPolygon(points, color, outline, outlineColor, outlineWidth);

    /// <summary>Moves the origin of later drawing to (x, y) in canvas fractions; (0, 0) removes any shift.</summary>
    protected void SetOffset(float x, float y)
    {
        Canvas?.SetMatrix(SKMatrix.CreateTranslation(x * canvasSize, y * canvasSize));
    }
}

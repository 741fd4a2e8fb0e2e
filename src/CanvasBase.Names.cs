using SkiaSharp;

/// <summary>The drawing helpers under the names the icon painters use.</summary>
internal partial class CanvasBase
{
    /// <summary>The stroke width the painters draw their outlines with.</summary>
    protected float OutlineStrokeWidth => OutlineWidth;

    /// <summary>A filled circle (with outline set, only its edge).</summary>
    protected void DrawCircle(SKPoint center, float diameter, SKColor color, bool outline) => DrawDot(center, diameter, color, outline);

    protected void DrawCircle(SKPoint center, float diameter, SKColor color) => DrawDot(center, diameter, color, false);

    /// <summary>A circle's edge drawn with the stroke width.</summary>
    protected void DrawCircle(SKPoint center, float diameter, SKColor color, float width) => DrawRing(center, diameter, color, width);

    protected SKColor GetLineColor() => ForegroundColor();

    protected SKColor GetForegroundColor() => ForegroundColor();

    /// <summary>The theme's background (the inverse of the foreground).</summary>
    protected SKColor GetBackgroundColor() => InverseColor();

    /// <summary>The theme's accent colour.</summary>
    protected SKColor GetAccentColor() => BaseColor();

    protected SKColor GetSecondaryColor() => SecondaryColor();

    /// <summary>A rectangle (filled, or its edge with outline set).</summary>
    protected void DrawShape(float x, float y, float width, float height, SKColor color, bool outline, float strokeWidth) => DrawRectangle(x, y, width, height, color, outline, strokeWidth);

    /// <summary>A filled polygon (same parameters as <see cref="DrawPolygon"/>).</summary>
    protected void DrawHorizontalLine(SKPoint[] points, SKColor color, bool outline, string outlineColor, float outlineWidth) => DrawPolygon(points, color, outline, outlineColor, outlineWidth);

    /// <summary>A dot at a point (same parameters as <see cref="DrawDot"/>; used by the circle marker).</summary>
    protected void DrawVerticalLine(SKPoint center, float diameter, SKColor color, bool outline) => DrawDot(center, diameter, color, outline);
}

using SkiaSharp;

/// <summary>The drawing helpers under the names the icon painters use.</summary>
internal partial class CanvasBase
{
    /// <summary>The stroke width the painters draw their outlines with.</summary>
    protected float akek => OutlineWidth;

    /// <summary>The theme's foreground (line) colour.</summary>
    protected SKColor aken() => ForegroundColor();

    protected void akft(float x1, float y1, float x2, float y2, SKColor color, float width) => DrawLine(x1, y1, x2, y2, color, width);

    protected void akfe(SKPoint[] points, SKColor color, bool outline, string outlineColor, float outlineWidth) => DrawPolygon(points, color, outline, outlineColor, outlineWidth);

    protected void akez(SKPoint center, float diameter, SKColor color, bool outline) => DrawDot(center, diameter, color, outline);

    protected void akfh(float x, float y, float width, float height, SKColor color, bool outline, float strokeWidth) => DrawRectangle(x, y, width, height, color, outline, strokeWidth);

    /// <summary>A filled circle (with outline set, only its edge).</summary>
    protected void DrawCircle(SKPoint center, float diameter, SKColor color, bool outline) => DrawDot(center, diameter, color, outline);

    protected void DrawCircle(SKPoint center, float diameter, SKColor color) => DrawDot(center, diameter, color, false);

    /// <summary>A circle's edge drawn with the stroke width.</summary>
    protected void DrawCircle(SKPoint center, float diameter, SKColor color, float width) => DrawRing(center, diameter, color, width);

    protected void akfp(SKColor color, float x, float y, float width, float height, float startAngle, float sweepAngle, float strokeWidth) => DrawArc(color, x, y, width, height, startAngle, sweepAngle, strokeWidth);

    protected SKColor GetLineColor() => ForegroundColor();

    protected SKColor GetForegroundColor() => ForegroundColor();

    /// <summary>The theme's background (the inverse of the foreground).</summary>
    protected SKColor GetBackgroundColor() => InverseColor();

    /// <summary>The theme's accent colour.</summary>
    protected SKColor GetAccentColor() => BaseColor();

    protected void akfu(float x1, float y1, float x2, float y2, SKColor color, float width) => DrawDashedLine(x1, y1, x2, y2, color, width);

    /// <summary>The theme's inverse colour (white on light, black on dark).</summary>
    protected SKColor akeo() => InverseColor();

    protected SKColor GetSecondaryColor() => SecondaryColor();

    /// <summary>A rectangle (filled, or its edge with outline set).</summary>
    protected void DrawShape(float x, float y, float width, float height, SKColor color, bool outline, float strokeWidth) => DrawRectangle(x, y, width, height, color, outline, strokeWidth);

    /// <summary>A filled polygon (same parameters as <see cref="DrawPolygon"/>).</summary>
    protected void DrawHorizontalLine(SKPoint[] points, SKColor color, bool outline, string outlineColor, float outlineWidth) => DrawPolygon(points, color, outline, outlineColor, outlineWidth);

    /// <summary>A dot at a point (same parameters as <see cref="DrawDot"/>; used by the circle marker).</summary>
    protected void DrawVerticalLine(SKPoint center, float diameter, SKColor color, bool outline) => DrawDot(center, diameter, color, outline);
}

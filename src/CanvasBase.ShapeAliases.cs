using SkiaSharp;

/// <summary>More names the icon painters of the view toolbars use for the drawing helpers.</summary>
internal partial class CanvasBase
{
    /// <summary>Stroke width of rings and lines drawn in the outline style.</summary>
    protected float LineWidth => OutlineWidth;

    protected SKColor GetColor() => ForegroundColor();

    protected SKColor GetPrimaryColor() => ForegroundColor();

    protected void DrawQuadrilateral(float x, float y, float width, float height, SKColor color, bool outline, float strokeWidth) => DrawRectangle(x, y, width, height, color, outline, strokeWidth);

    protected void DrawTriangle(SKPoint[] points, SKColor color, bool outline, string outlineColor, float outlineWidth) => DrawPolygon(points, color, outline, outlineColor, outlineWidth);

    /// <summary>Text at (x, y) in the given colour (the label helper).</summary>
    protected void DrawRectangle(SKColor color, string text, float x, float y, float scale, bool bold) => DrawLabel(color, text, x, y, scale, bold);

    protected void FillEllipse(SKColor color, float x, float y, float width, float height) => DrawFilledOval(color, x, y, width, height);

    /// <summary>A ring in the outline stroke width.</summary>
    protected void DrawRing(SKPoint center, float diameter, SKColor color) => DrawRing(center, diameter, color, OutlineWidth);

    /// <summary>A polygon with its outline drawn 1 wide.</summary>
    protected void FillPolygon(SKPoint[] points, SKColor color, bool outline, string outlineColor) => DrawPolygon(points, color, outline, outlineColor, 1f);

    protected void DrawDisc(SKPoint center, float diameter, SKColor color, bool outline) => DrawDot(center, diameter, color, outline);

    /// <summary>A filled rectangle without outline, colour first.</summary>
    protected void DrawRectangle(SKColor color, float x, float y, float width, float height) => DrawRectangle(x, y, width, height, color, false, OutlineWidth);
}

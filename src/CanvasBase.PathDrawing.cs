using SkiaSharp;

/// <summary>Names the test-pattern canvases use for the drawing helpers.</summary>
internal partial class CanvasBase
{
    private static readonly System.Random colorRandom = new System.Random();

    /// <summary>Set by patterns drawn with diagonal lines (read only while drawing).</summary>
    protected bool diagonalLines;

    /// <summary>An opaque colour with random red, green and blue.</summary>
    protected SKColor RandomColor()
    {
        lock (colorRandom)
        {
            return new SKColor((byte)colorRandom.Next(256), (byte)colorRandom.Next(256), (byte)colorRandom.Next(256));
        }
    }

    protected void DrawPathFill(SKPoint[] points, SKColor color, bool outline, string outlineColor, float outlineWidth) => DrawPolygon(points, color, outline, outlineColor, outlineWidth);

    protected void DrawPathLine(SKPoint[] points, SKColor color, float width) => DrawOutline(points, color, width);

    protected void DrawRect(float x, float y, float width, float height, SKColor color, bool outline, float strokeWidth) => DrawRectangle(x, y, width, height, color, outline, strokeWidth);

    protected void DrawFrame(float x1, float y1, float x2, float y2, SKColor color, float width) => DrawLine(x1, y1, x2, y2, color, width);
}

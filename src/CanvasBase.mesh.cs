using SkiaSharp;

/// <summary>
/// Drawing helpers under the names the curve, shape and annotation icons use.
/// </summary>
internal partial class CanvasBase
{
    /// <summary>
    /// An open line through the points (unit-square coordinates, scaled in place like the other
    /// helpers), stroked in the colour. With outline set, the line is first drawn wider in the
    /// outline colour; as in DrawPolygon an outline width of exactly 1 means OutlineWidth.
    /// </summary>
    protected void DrawPolyline(SKPoint[] points, SKColor color, bool outline, string outlineColor, float outlineWidth)
    {
        for (int index = 0; index < points.Length; index++)
        {
            points[index].X = points[index].X * canvasSize;
            points[index].Y = points[index].Y * canvasSize;
        }

        float lineWidth = OutlineWidth;
        using (SKPath path = new SKPath())
        {
            path.AddPoly(points, false);
            if (outline)
            {
                using (SKPaint outlinePaint = new SKPaint())
                {
                    outlinePaint.Style = SKPaintStyle.Stroke;
                    outlinePaint.Color = SKColor.Parse(outlineColor.Replace(ResourceStrings.GetString(1582508800), string.Empty));
                    outlinePaint.IsAntialias = Antialias;
                    outlinePaint.StrokeWidth = lineWidth + 2f * (outlineWidth != 1f ? outlineWidth : OutlineWidth);
                    Canvas.DrawPath(path, outlinePaint);
                }
            }
            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;
                paint.Color = color;
                paint.IsAntialias = Antialias;
                paint.StrokeWidth = lineWidth;
                Canvas.DrawPath(path, paint);
            }
        }
    }

    /// <summary>The theme's main drawing colour (the foreground).</summary>
    protected SKColor PrimaryColor() => ForegroundColor();

    /// <summary>A filled disc (or its ring with outline set).</summary>
    protected void DrawDisc(SKPoint center, float diameter, SKColor color, bool outline) => DrawDot(center, diameter, color, outline);

    /// <summary>The colour of plain lines (the foreground).</summary>
    protected SKColor GetXLineColor() => ForegroundColor();
}

using SkiaSharp;

/// <summary>
/// Paints a red line across the lower part of the area, then a four-point band and a three-point
/// shape, both passed the same resource string.
/// </summary>
internal sealed class ArrowSketch2 : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawLine(0.1f, 0.9f, 0.9f, 0.9f, SKColors.Red, 1f);

        SKPoint[] polyPoints0 = new SKPoint[]
        {
            new SKPoint(0.2f, 0.0f),
            new SKPoint(1.0f, 0.75f),
            new SKPoint(1.0f, 0.9f),
            new SKPoint(0.2f, 0.15f)
        };

        DrawPolygon(polyPoints0, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);

        SKPoint[] polyPoints1 = new SKPoint[]
        {
            new SKPoint(0.45f, 0.35f),
            new SKPoint(0.4f, 0.8f),
            new SKPoint(0.1f, 0.5f)
        };

        DrawPolygon(polyPoints1, ThemeConfig.GetHeaderFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
    }
}

internal sealed class GridSketch : CanvasBase
{
    /// <summary>
    /// The four lines run from (0,0) round the left, bottom and right edges and stop at (0.4,0) and
    /// (1,0.6), leaving the top-right corner open for the triangle.
    /// </summary>
    protected override void DrawCanvas()
    {
        SKColor akp = ForegroundColor();

        float edgeLength = 4;

        DrawLine(0, 0, 0.4f, 0, akp, edgeLength);

        DrawLine(0, 0, 0, 1, akp, edgeLength);

        DrawLine(0, 1, 1, 1, akp, edgeLength);

        DrawLine(1, 1, 1, 0.6f, akp, edgeLength);

        SKPoint[] canvasPts = new SKPoint[]
        {
            new SKPoint(0.6f, 0f),
            new SKPoint(1f, 0f),
            new SKPoint(1f, 0.4f)
        };

        DrawPolygon(canvasPts, akp, false, ResourceStrings.GetString(1582508818), 1f);

        // The diagonal starts inside the triangle's span and runs toward the centre.
        DrawLine(0.9f, 0.1f, 0.5f, 0.5f, akp, edgeLength);
    }
}

internal sealed class TileSketch : CanvasBase
{
    /// <summary>
    /// Both rectangles take the same 0.6 and 0.8 arguments, with the start shifted by 0.2 along
    /// opposite axes.
    /// </summary>
    protected override void DrawCanvas()
    {
        DrawRectangle(0.2f, 0f, 0.6f, 0.8f, ShadowColor(), true, 2);

        DrawRectangle(0f, 0.2f, 0.6f, 0.8f, HighlightColor(), false, 1);
    }
}

using SkiaSharp;

/// <summary>
/// Draws one of two tick-mark preview icons, depending on AppHost.HasWindows. Point coordinates are
/// fractions of the canvas, 0 to 1.
/// </summary>
internal sealed class PreviewPolylinePainter : CanvasBase
{
    protected override void DrawCanvas()
    {
        // This branch draws a six-point outline and returns, so the four-point LawnGreen variant
        // below is never also drawn.
        if (AppHost.HasWindows)
        {
            this.DrawPolygon(new SKPoint[]
            {
                new SKPoint(0.1f, 0.45f),
                new SKPoint(0.2f, 0.35f),
                new SKPoint(0.35f, 0.7f),
                new SKPoint(0.8f, 0.1f),
                new SKPoint(0.9f, 0.2f),
                new SKPoint(0.35f, 0.9f)
            }, SKColors.Green, false, ResourceStrings.GetString(1582529214), 1f);
            return;
        }
        this.DrawPolygon(new SKPoint[]
        {
            new SKPoint(0.1f, 0.4f),
            new SKPoint(0.4f, 0.6f),
            new SKPoint(0.9f, 0.1f),
            new SKPoint(0.3f, 1f)
        }, SKColors.LawnGreen, true, ResourceStrings.GetString(1582529214), 1f);
    }
}

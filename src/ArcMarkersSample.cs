/*
 * Draws a sector in the accent fill color, spanning angles 0 to 180, then places three dots of
 * size 0.25 in the foreground color over it.
 */
using SkiaSharp;

internal sealed class ArcMarkersSample : CanvasBase
{

    #region Methods
    protected override void DrawCanvas()
    {
        float markerSize = 0.25f;
        DrawSector(ThemeConfig.GetAccentFillColor(), 0.1f, 0.1f, 0.8f, 0.8f, 0f, 180f, true, 2f);
        DrawDot(new SKPoint(0.9f, 0.5f), markerSize, ForegroundColor(), false);
        DrawDot(new SKPoint(0.1f, 0.5f), markerSize, ForegroundColor(), false);
        DrawDot(new SKPoint(0.5f, 0.9f), markerSize, ForegroundColor(), false);
    }
    #endregion
}

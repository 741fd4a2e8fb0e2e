/*
 * Draws two dots side by side at mid-height; each is tinted from the accent fill colour by a
 * different offset, and the left dot is drawn second.
 */
using SkiaSharp;

internal sealed class DisjointRow : CanvasBase
{
    protected override void FillThreads()
    {
        DrawDot(new SKPoint(0.7f, 0.5f), 0.6f, BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), -60), true);
        DrawDot(new SKPoint(0.3f, 0.5f), 0.6f, BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30), true);
    }
}

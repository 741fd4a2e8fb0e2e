/*
 * Overrides a CanvasBase hook with one akfe call on three SKPoints, colored by aken.
 */
using SkiaSharp;

internal sealed class TriangleIcon : CanvasBase
{
    protected override void __n48766b38cd5f3c43dec8519c()
    {
        akfe(new SKPoint[] { new SKPoint(0.2f, 0.2f), new SKPoint(0.8f, 0.5f), new SKPoint(0.2f, 0.8f) }, this.aken(), false, ResourceStrings.GetString(1582508818), 1.0f);
    }
}

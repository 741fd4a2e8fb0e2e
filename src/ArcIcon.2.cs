/*
 * Overrides a CanvasBase hook with a fixed list of calls. The akfp and akfh calls take their color
 * from aken, and both akfe calls pass three-point SKPoint arrays with the header fill color from
 * ThemeConfig.
 */
using SkiaSharp;

internal sealed class ArcIcon : CanvasBase
{
    protected override void __n48766b38cd5f3c43dec8519c()
    {
        akfp(this.aken(), 0.15f, 0.15f, 0.7f, 0.7f, +90, +90, 2.0f);

        akfh(0.45f, 0.20f, 0.10f, 0.40f, this.aken(), false, 1.0f);
        akfh(0.40f, 0.45f, 0.40f, 0.10f, this.aken(), false, 1.0f);

        // Both akfe calls share color, flag, resource string and 1.0f. Only the points differ:
        // this set reaches x = 1 on the right, and the next starts at y = 0 on the top.
        akfe(
            new SKPoint[] {
                    new SKPoint(0.77f, 0.25f),
                    new SKPoint(1f, 0.5f),
                    new SKPoint(0.77f, 0.75f) },
            ThemeConfig.GetHeaderFillColor(),
            false,
            ResourceStrings.GetString(1582508818),
            1.0f);

        akfe(
            new SKPoint[] {
                    new SKPoint(0.50f, 0.00f),
                    new SKPoint(0.25f, 0.23f),
                    new SKPoint(0.75f, 0.23f) },
            ThemeConfig.GetHeaderFillColor(),
            false,
            ResourceStrings.GetString(1582508818),
            1.0f);
    }
}

/*
 * Calls akfm with 14 and the theme's accent fill colour.
 */
using SkiaSharp;


internal sealed class GridScene : CanvasBase
{
    protected override void __n48766b38cd5f3c43dec8519c()
    {
        akfm(14, ThemeConfig.GetAccentFillColor());
    }
}

using SkiaSharp;

internal sealed class LabelPattern : CanvasBase
{
    protected override void __n48766b38cd5f3c43dec8519c()
    {
        // The accent colour is looked up here rather than stored in the pattern.
        DrawNumber(11, ThemeConfig.GetAccentFillColor());
    }
}

/// <summary>
/// Makes six calls that each pass two coordinate pairs. Four calls run from x 0 to 0.9 at y 0.2,
/// 0.4, 0.6 and 0.8; the one at 0.6 is gray through akfu and the rest use the accent color. Two red
/// calls cross between 0.05 and 0.45, forming an X.
/// </summary>
internal sealed class GridPainter : CanvasBase
{
    protected override void __n48766b38cd5f3c43dec8519c()
    {
        float line = 2f;
        akft(0f, 0.2f, 0.9f, 0.2f, ThemeConfig.GetAccentFillColor(), line);
        akft(0f, 0.4f, 0.9f, 0.4f, ThemeConfig.GetAccentFillColor(), line);
        akfu(0f, 0.6f, 0.9f, 0.6f, SkiaSharp.SKColors.Gray, line);
        akft(0f, 0.8f, 0.9f, 0.8f, ThemeConfig.GetAccentFillColor(), line);
        akft(0.05f, 0.05f, 0.45000002f, 0.45000002f, SkiaSharp.SKColors.Red, 2f);
        akft(0.45000002f, 0.05f, 0.05f, 0.45000002f, SkiaSharp.SKColors.Red, 2f);
    }
}

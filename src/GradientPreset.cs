/// <summary>
/// Draws two concentric circles, one in the accent fill color and one in the line color, plus a
/// transparent vertical stroke below the center.
/// </summary>
sealed class GradientPreset : CanvasBase
{
    protected override void DrawIcon()
    {
        DrawCircle(new SkiaSharp.SKPoint(0.5f, 0.5f), 0.7f, ThemeConfig.GetAccentFillColor(), 4.5f);
        DrawCircle(new SkiaSharp.SKPoint(0.5f, 0.5f), 0.9f, GetLineColor(), OutlineWidth);
        DrawLine(.5f, .6f, .5f, 1f, SkiaSharp.SKColors.Transparent, 3f);
    }
}

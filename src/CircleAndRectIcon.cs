/*
 * Paints an icon from an accent-colored dot at the center (0.5, 0.5), a red 180-degree sector and
 * a check mark.
 */
using SkiaSharp;

internal sealed class CircleAndRectIcon : CanvasBase
{
    protected override void Draw()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.8f, ThemeConfig.GetAccentFillColor(), false);
        DrawSector(SKColors.Red, 0.1f, 0.1f, 0.8f, 0.8f, 0f, 180f, false, 1f);
        DrawCheckMark(-0.1f, 0.1f);
    }
}

/*
 * Draws two vertical border-coloured lines, an accent dot at (0.5, 0.4), and a red sector from 0
 * to 90.
 */
using SkiaSharp;

internal class ModelType : CanvasBase
{
    protected override void DrawIcon()
    {
        DrawLine(0.2f,0.4f,0.2f,1f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawLine(0.4f, 0.4f, 0.4f, 1f, ThemeConfig.GetBorderFillColor(), 2f);


        DrawDot(new SKPoint(0.5f, 0.4f), 0.6f, ThemeConfig.GetAccentFillColor(), false);
        DrawSector(SKColors.Red, 0.2f, 0.2f, 0.6f, 0.6f, 0, 90, false, 1f);

    }
}

/*
 * Draws two filled dots, the accent one second and over the selection one, then a check mark.
 */
using SkiaSharp;

internal sealed class DualCircleSketch : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.6f, ThemeConfig.GetSelectionColor(), true);
        DrawDot(new SKPoint(0.75f, 0.25f), 0.5f, ThemeConfig.GetAccentFillColor(), true);
        DrawCheckMark(0f, 0f);
    }
}

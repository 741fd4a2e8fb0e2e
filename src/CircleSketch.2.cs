/*
 * Draws a centred dot crossed by a horizontal line, then repaints that line's left half red.
 */
using SkiaSharp;

internal sealed class CircleSketch : CanvasBase
{
    protected override void __n48766b38cd5f3c43dec8519c()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.8f, ThemeConfig.GetAccentFillColor(), false);
        DrawLine(0.1f, 0.5f, 0.9f, 0.5f, InverseColor(), 1f);
        DrawLine(0.1f, 0.5f, 0.5f, 0.5f, SKColors.Red, 1f);
    }
}

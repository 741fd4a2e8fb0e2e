/*
 * Draws a light grey dot at (1, 1) and two dark grey horizontal lines at heights 0.1 and 0.3, both
 * ending at x = 1.
 */
using SkiaSharp;

internal sealed class LineIcon : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawDot(new SKPoint(1f, 1f), 1.8f, SKColors.LightGray, false);

        DrawLine(0.6f, 0.1f, 1f, 0.1f, SKColors.DarkGray, 2f);
        DrawLine(0.4f, 0.3f, 1f, 0.3f, SKColors.DarkGray, 2f);

    }
}

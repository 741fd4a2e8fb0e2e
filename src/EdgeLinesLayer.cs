/*
 * Draws four lines of width 3 with coordinates from 0 to 1: two header-coloured diagonals rising
 * inward, and two grey segments at 0.8 with a central gap.
 */
using SkiaSharp;

internal sealed class EdgeLinesLayer : CanvasBase
{
    protected override void OnDraw()
    {
        DrawLine(0.2f, 0.7f, 0.4f, 0.3f, ThemeConfig.GetHeaderFillColor(), 3f);
        DrawLine(0.8f, 0.7f, 0.6f, 0.3f, ThemeConfig.GetHeaderFillColor(), 3f);

        DrawLine(0.0f, 0.8f, 0.4f, 0.8f, SKColors.Gray, 3f);
        DrawLine(0.6f, 0.8f, 1f, 0.8f, SKColors.Gray, 3f);
    }
}

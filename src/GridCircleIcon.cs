/*
 * Draws four vertical bars from y 0.4 to 1 in the border fill color, a dot of size 0.6 centred on
 * their tops, and a red X.
 */
using SkiaSharp;

internal sealed class GridCircleIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.2f, 0.4f, 0.2f, 1f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0.4f, 0.4f, 0.4f, 1f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0.6f, 0.4f, 0.6f, 1f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0.8f, 0.4f, 0.8f, 1f, ColorPalette.GetBorderFillColor(), 2f);
        DrawDot(new SKPoint(0.5f, 0.4f), 0.6f, ColorPalette.GetStrokePaint(), false);
        // The two red strokes cross at (0.25, 0.25), inside the square that runs from 0.05 to 0.45
        // on both axes.
        DrawLine(0.05f, 0.05f, 0.45000002f, 0.45000002f, SKColors.Red, 2f);
        DrawLine(0.45000002f, 0.05f, 0.05f, 0.45000002f, SKColors.Red, 2f);
    }
}

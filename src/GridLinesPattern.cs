/*
 * Paints an icon of a gray dashed diagonal between two vertical lines, with thicker highlight
 * strokes along the bottom at the left and right edges only.
 */
using SkiaSharp;

internal sealed class GridLinesPattern : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDashedLine(0.2f, 0.3f, 0.8f, 0.8f, SKColors.DimGray, 2f);
        DrawLine(0.2f, 0.2f, 0.2f, 1f, ColorPalette.GetLineColor(), 2f);
        DrawLine(0.8f, 0.2f, 0.8f, 1f, ColorPalette.GetLineColor(), 2f);
        DrawLine(0f, 0.95f, 0.3f, 0.95f, ColorPalette.GetHighlightColor(), 3f);
        DrawLine(0.7f, 0.95f, 1f, 0.95f, ColorPalette.GetHighlightColor(), 3f);
    }
}

/*
 * Paints a fixed icon from coordinates between 0 and 1: a stroked rectangle, a two-segment dashed
 * guide leading down to a thick base line, and a red cross.
 */
using SkiaSharp;

internal sealed class SymbolDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        this.DrawRectangle(0.5f, 0f, 0.5f, 0.4f, ColorPalette.GetStrokePaint(), false, 1f);
        this.DrawDashedLine(0.5f, 0.4f, 0.35f, 0.5f, ColorPalette.GetGuideColor(), 3f);
        this.DrawDashedLine(0.35f, 0.5f, 0.35f, 1f, ColorPalette.GetGuideColor(), 3f);
        this.DrawLine(0f, 0.95f, 0.7f, 0.95f, ColorPalette.GetBaseColor(), 3f);
        // The two red strokes are diagonals of the square from 0.05 to 0.45 and cross at its
        // centre, (0.25, 0.25).
        this.DrawLine(0.05f, 0.05f, 0.45000002f, 0.45000002f, SKColors.Red, 2f);
        this.DrawLine(0.45000002f, 0.05f, 0.05f, 0.45000002f, SKColors.Red, 2f);
    }
}

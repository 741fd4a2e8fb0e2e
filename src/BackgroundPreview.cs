/*
 * Draws a unit-square outline with a filled disc at its centre.
 */
using SkiaSharp;

internal sealed class BackgroundPreview : CanvasBase
{
    protected override void OnDraw()
    {
        DrawRectangle(0f, 0f, 1f, 1f, GetLineColor(), false, 1f);
        DrawDisc(new SKPoint(0.5f, 0.5f), 0.8f, ColorPalette.GetFillColor(), false);
    }
}

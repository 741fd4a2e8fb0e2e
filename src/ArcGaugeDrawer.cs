/*
 * Paints a ring centred at (0.5, 0.5) and two vertical strokes along x = 0.5, all in the inverse
 * contrast colour.
 */
using FPoint = SkiaSharp.SKPoint;

internal sealed class ArcGaugeDrawer : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRing(new FPoint(0.5f, 0.5f), 0.8f, GetInverseContrastColor(), 2f);
        DrawLine(0.5f, 0.8f, 0.5f, 0.4f, GetInverseContrastColor(), 2f);
        DrawLine(0.5f, 0.2f, 0.5f, 0.3f, GetInverseContrastColor(), 2f);
    }
}

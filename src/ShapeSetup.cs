/*
 * Paints a contrast-colored bar ending in a dot, with a small inverse-contrast rectangle over the
 * bar's right end.
 */
using SkiaSharp;

internal sealed class ShapeSetup : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0f, 0.35f, 0.8f, 0.3f, GetContrastColor(), false, 1f);
        DrawDot(new SKPoint(0.8f, 0.5f), 0.8f, GetContrastColor(), false);
        DrawRectangle(0.7f, 0.4f, 0.3f, 0.2f, GetInverseContrastColor(), false, 1f);
    }
}

/*
 * Paints a dot with an arc stroke around it, then a red cross drawn over a wider inverse-contrast
 * copy of itself.
 */
using SkiaSharp;

internal sealed class GaugeIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(0.5f, 0.5f),
            0.9f, ColorPalette.GetStrokePaint(), false);

        DrawArcStroke(GetContrastColor(),
            0.05f, 0.05f, 0.9f, 0.9f, 110.0f, 320.0f, OutlineWidth);

        // These wider lines go first so the narrower red lines drawn on top of them keep a visible
        // border in the inverse-contrast color.
        DrawLine(0.75f, 0.0f, 0.75f, 0.5f, GetInverseContrastColor(), 5f);
        DrawLine(0.5f, 0.25f, 1.0f, 0.25f, GetInverseContrastColor(), 5f);

        DrawLine(0.75f, 0.0f, 0.75f, 0.5f, SKColors.Red, 3f);
        DrawLine(0.5f, 0.25f, 1.0f, 0.25f, SKColors.Red, 3f);
    }
}

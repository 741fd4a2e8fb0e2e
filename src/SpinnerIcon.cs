/*
 * Paints a spinner glyph: two horizontal stroke-coloured lines near the top, a diagonal contrast
 * line, and a ring made by an inverse-colour oval over a larger contrast oval.
 */
using SkiaSharp;

// ========================================================================================
internal sealed class SpinnerIcon : IconDrawer
{
    // ========================================================================================
    protected override void OnPaintContent()
    {
        for (int i = 0; i < 2; i++)
        {
            // i = 0 draws at y = 1, i = 1 at y = 0.82.
            DrawLine(0.15f, 1 - i * 0.18f, 1f, 1 - i * 0.18f, ColorPalette.GetStrokePaint(), 2.0f);
        }

        DrawLine(0.90f, 0.9f, 0.6f, 0.6f, GetContrastColor(), 2.0f);

        DrawFilledOval(GetContrastColor(), 0.2f, 0.2f, 0.6f, 0.6f);
        // The smaller oval sits 0.1 inside the first on each side, leaving a ring.
        DrawFilledOval(GetInverseContrastColor(), 0.3f, 0.3f, 0.4f, 0.4f);
    }
    //========================================================================================       
}

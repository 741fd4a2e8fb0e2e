/*
 * Paints a badge glyph in the unit icon area: three rectangles, each inside the last, alternating
 * the contrast and inverse-contrast colours, then a sky-blue dot drawn on top of them near the
 * middle.
 */
using SkiaSharp;

// ========================================================================================
internal sealed class BadgeIcon : IconDrawer
{
    // ========================================================================================
    protected override void OnPaintContent()
    {
        // Each later call paints over the earlier ones, so the order of these four calls sets
        // which shape is visible where they overlap.
        DrawRectangle(-0.1f, -0.1f, 1.2f, 1.2f, GetContrastColor(), false, 1f);
        DrawRectangle(0.1f, 0.1f, 0.75f, 0.75f, GetInverseContrastColor(), false, 1f);
        DrawRectangle(0.225f, 0.225f, 0.5f, 0.5f, GetContrastColor(), false, 1f);
        DrawDot(new SKPoint(0.45f, 0.45f), 0.3f, SKColors.SkyBlue, false);
    }
    //========================================================================================
}

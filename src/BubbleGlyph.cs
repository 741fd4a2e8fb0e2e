/*
 * Paints an icon in the theme accent color: three strokes and a dot with a smaller transparent dot
 * at the same centre, then a looked-up text label and a ring in the contrast color.
 */
using SkiaSharp;

internal sealed class BubbleGlyph : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKColor color = ColorPalette.GetThemeAccentColor();
        DrawLine(0.4f, 0.4f, 0.9f, 0.9f, color, 3f);
        DrawLine(0.6f, 0.6f, 0.4f, 0.8f, color, 3f);
        DrawLine(0.8f, 0.8f, 0.65f, 0.95f, color, 3f);
        DrawDot(new SKPoint(0.3f, 0.3f), 0.55f, color, false);
        DrawDot(new SKPoint(0.3f, 0.3f), 0.25f, SKColors.Transparent, false);
        DrawText(GetContrastColor(), EncodedStringTable.LookupString(-2032479263), 0.7f, 0, 0.85f, true);
        DrawRing(new SKPoint(0.75f, 0.25f), 0.5f, GetContrastColor(), 1f);
    }
}

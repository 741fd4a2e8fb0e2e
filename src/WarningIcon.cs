/*
 * Draws a triangle in the accent color with its apex at (0.5, 0) and its base along y 0.95, then
 * an encoded text string in the contrast color at (0.45, 0.3).
 */
using SkiaSharp;

internal sealed class WarningIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[3]
        {
            new SKPoint(0.5f, 0f),
            new SKPoint(0.95f, 0.95f),
            new SKPoint(0.05f, 0.95f)
        }, GetAccentColor(), true, EncodedStringTable.LookupString(-2032477923), 1f);
        DrawText(GetContrastColor(), EncodedStringTable.LookupString(-2032483093), 0.45f, 0.3f, 1f, true);
    }
}

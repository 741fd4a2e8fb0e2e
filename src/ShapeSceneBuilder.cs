/*
 * Paints an icon from a text item, a thin bar near the bottom and an accent-colored triangle, with
 * all positions given as fractions between 0 and 1.
 */
using SkiaSharp;

internal sealed class ShapeSceneBuilder : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawText(GetContrastColor(), EncodedStringTable.LookupString(-2032480250), 0f, 0f, 1f, false);
        DrawRectangle(0.1f, 0.8f, 0.8f, 0.1f, GetContrastColor(), false, 1f);
        DrawPolygon(new SKPoint[] { new SKPoint(0.45f, 0.45f), new SKPoint(0.95f, 0.45f), new SKPoint(0.7f, 0.8f) }, ColorPalette.GetAccentColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

/*
 * Paints an icon of vertical strokes whose top coordinate grows by 0.1 per stroke and then shrinks
 * again, an accent-colored outline polygon and a base line along the bottom.
 */
using SkiaSharp;

internal sealed class StrokeSamplePattern : IconDrawer
{
    protected override void OnPaintContent()
    {
        float top = 0.2f;
        float x = 0.1f;
        while (x < 0.7f)
        {
            DrawLine(x, top, x, 0.95f, ColorPalette.GetLineColor(), 1f);
            top += 0.1f;
            x += 0.1f;
        }
        top = 0.6f;
        // Continues from x 0.7 with the top starting at 0.6 and dropping by 0.1 each step,
        // mirroring the first run.
        for (float right = 0.7f; right < 1f; right += 0.1f)
        {
            DrawLine(right, top, right, 0.95f, ColorPalette.GetLineColor(), 1f);
            top -= 0.1f;
        }
        SKPoint[] outline = new SKPoint[]
        {
            new SKPoint(0.05f, 0.2f),
            new SKPoint(0.6f, 0.8f),
            new SKPoint(0.95f, 0.4f),
            new SKPoint(0.2f, 0.05f)
        };
        DrawPolygon(outline, ColorPalette.GetAccentColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        DrawLine(0.05f, 0.95f, 0.95f, 0.95f, ColorPalette.GetBaseColor(), 1f);
    }
}

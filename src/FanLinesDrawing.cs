/// <summary>
/// Draws five lines of width 2 from x 0.15 to the right edge at y 1, 0.82, 0.64, 0.46 and 0.28, and
/// an outlined triangle in the contrast colour at the left, pointing to (0.6, 0.3).
/// </summary>
internal sealed class FanLinesDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        for (int i = 0; i < 5; i++)
        {
            DrawLine(0.15f, 1f - (float)i * 0.18f, 1f, 1f - (float)i * 0.18f, ColorPalette.GetStrokePaint(), 2f);
        }

        DrawPolygon(new SkiaSharp.SKPoint[3]
        {
            new SkiaSharp.SKPoint(0f, 0f),
            new SkiaSharp.SKPoint(0.6f, 0.3f),
            new SkiaSharp.SKPoint(0f, 0.6f)
        }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

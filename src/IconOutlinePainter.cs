/*
 * Paints a glyph in the contrast colour at width 2 on a 0 to 1 grid: an open box whose sides run
 * from y 0.6 to 0.9 with its base at 0.9, and an arrow along x 0.5 whose head is at y 0.1.
 */
using SkiaSharp;

internal sealed class IconOutlinePainter : IconDrawer
{
    protected override void OnPaintContent()
    {
        float width = 2f;
        SKColor color = GetContrastColor();
        DrawLine(0.1f, 0.6f, 0.1f, 0.9f, color, width);
        DrawLine(0.9f, 0.9f, 0.1f, 0.9f, color, width);
        DrawLine(0.9f, 0.9f, 0.9f, 0.6f, color, width);
        DrawLine(0.5f, 0.1f, 0.7f, 0.3f, color, width);
        DrawLine(0.5f, 0.1f, 0.3f, 0.3f, color, width);
        DrawLine(0.5f, 0.1f, 0.5f, 0.6f, color, width);
    }
}

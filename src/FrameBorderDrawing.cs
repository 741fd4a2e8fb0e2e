/*
 * Draws an open frame of width-4 lines in the contrast colour, an outlined triangle closing its
 * top-right corner and a diagonal line of width 4 running from near that corner towards the
 * centre.
 */
using SkiaSharp;

internal sealed class FrameBorderDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKColor sKColor = GetContrastColor();
        float num = 4f;
        DrawLine(0f, 0f, 0.4f, 0f, sKColor, num);
        DrawLine(0f, 0f, 0f, 1f, sKColor, num);
        DrawLine(0f, 1f, 1f, 1f, sKColor, num);
        DrawLine(1f, 1f, 1f, 0.6f, sKColor, num);
        // The triangle's legs end where the top line stops (x 0.6) and the right line stops (y
        // 0.4), so it fills exactly that gap.
        SKPoint[] vertices = new SKPoint[3]
        {
            new SKPoint(0.6f, 0f),
            new SKPoint(1f, 0f),
            new SKPoint(1f, 0.4f)
        };
        DrawPolygon(vertices, sKColor, false, EncodedStringTable.LookupString(-2032505798), 1f);
        DrawLine(0.9f, 0.1f, 0.5f, 0.5f, sKColor, 4f);
    }
}

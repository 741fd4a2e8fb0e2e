/*
 * Draws a small box icon in unit coordinates: a front quad, a slanted top face drawn over it, and
 * a green plus marker.
 */
using System.Windows.Forms;
using SkiaSharp;

internal sealed class ShapesDemo : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKPoint[] frontFace = new SKPoint[]
        {
            new SKPoint(0f, 0.2f),
            new SKPoint(0f, 1f),
            new SKPoint(0.8f, 1f),
            new SKPoint(0.8f, 0.2f)
        };

        // The top face shares the front face's y=1 edge and offsets it by 0.2 across and 0.4
        // toward zero.
        SKPoint[] topFace = new SKPoint[]
        {
            new SKPoint(0f, 1f),
            new SKPoint(0.8f, 1f),
            new SKPoint(1f, 0.6f),
            new SKPoint(0.2f, 0.6f)
        };
        DrawPolygon(frontFace, GetAccentColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);

        DrawPolygon(topFace, GetShadeColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);

        DrawPlus(0.75f, 0.25f, SkiaSharp.SKColors.ForestGreen, 3f);

    }
}

/*
 * Draws an icon page made of two shapes, one with three points and one with four. Both are passed
 * to DrawPolygon with the same contrast colour and the same remaining arguments.
 */
using SkiaSharp;
using System.Windows.Forms;

internal sealed class CurveDemoPage : IconDrawer
{
    protected override void OnPaintContent()
    {
        var pl = new SKPoint[]{
            new SKPoint(0.0f, 1.00f),
            new SKPoint(0.05f, 0.75f),
            new SKPoint(0.25f, 0.95f)
        };
        var pr = new SKPoint[]{
            new SKPoint(0.15f, 0.65f),
            new SKPoint(0.35f, 0.85f),
            new SKPoint(0.95f, 0.25f),
            new SKPoint(0.75f, 0.05f)
        };

        DrawPolygon(pl, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1.0f);
        DrawPolygon(pr, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1.0f);
    }
}

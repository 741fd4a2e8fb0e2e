/*
 * Paints an icon in unit coordinates: a vertical contrast-colour line at x 0.5 running from 0 to
 * 0.95, flanked by two secondary-colour triangles sharing its bottom edge, one widening left to 0
 * and one right to 0.95.
 */
using FTreeListObjects;
using SkiaSharp;

namespace ZalvaRa
{
    internal sealed class ShapeDrawing : IconDrawer
    {
        protected override void OnPaintContent()
        {
            DrawLine(0.5f, 0f, 0.5f, 0.95f, GetContrastColor(), 1f);
            DrawPolygon(new SKPoint[]
            {
                new SKPoint(0.4f, 0f),
                new SKPoint(0.4f, 0.95f),
                new SKPoint(0f, 0.95f)
            }, ColorPalette.GetSecondaryColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
            DrawPolygon(new SKPoint[]
            {
                new SKPoint(0.6f, 0f),
                new SKPoint(0.6f, 0.95f),
                new SKPoint(0.95f, 0.95f)
            }, ColorPalette.GetSecondaryColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        }
    }
}

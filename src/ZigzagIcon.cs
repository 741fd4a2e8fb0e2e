/*
 * Paints an orange outlined rectangle, then an eight-corner outline drawn in the stroke paint on
 * top of it.
 */
using SkiaSharp;

internal sealed class ZigzagIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0.1f, 0.5f, 0.8f, 0.4f, SKColors.Orange, false, 1.0f);

        // The corners trace a frame whose top edge has a notch cut down to 0.8 between x 0.2 and
        // 0.8.
        var cornersList = new SKPoint[]
        {
            new SKPoint(0.0f, 0.0f),
            new SKPoint(0.2f, 0.0f),
            new SKPoint(0.2f, 0.8f),
            new SKPoint(0.8f, 0.8f),
            new SKPoint(0.8f, 0.0f),
            new SKPoint(1.0f, 0.0f),
            new SKPoint(1.0f, 1.0f),
            new SKPoint(0.0f, 1.0f)
        };

        DrawPolygon(cornersList, ColorPalette.GetStrokePaint(), false,
            EncodedStringTable.LookupString(-2032505798), 1.0f);
    }
}

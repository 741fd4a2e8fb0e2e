/*
 * Paints a demo icon with coordinates between 0 and 1: the label in a contrast color, an outlined
 * rectangle, and a triangle in the accent color.
 */
using SkiaSharp;

internal sealed class DemoShapeDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        this.DrawText(this.GetContrastColor(), this.Label, 0f, 0f, 1f, false);
        this.DrawRectangle(0.1f, 0.8f, 0.8f, 0.1f, this.GetContrastColor(), false, 1f);
        this.DrawPolygon((new SKPoint[3] { new SKPoint(0.45f, 0.45f), new SKPoint(0.95f, 0.45f), new SKPoint(0.7f, 0.8f) }), ColorPalette.GetAccentColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

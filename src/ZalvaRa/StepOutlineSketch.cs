using SkiaSharp;

namespace ZalvaRa;

/// <summary>
/// Icon showing a stepped outline with a dot.
/// </summary>
internal sealed class StepOutlineSketch : IconDrawer
{
    /// <summary>
    /// Draws the icon content.
    /// </summary>
    protected override void OnPaintContent()
    {
        // Points are in 0–1 units of the icon and are joined in this order, so reordering them
        // changes the stepped shape.
        DrawPolygon(new SKPoint[]
            { new SKPoint(0, 0), new SKPoint(0.9f, 0), new SKPoint(0.9f, 0.2f), new SKPoint(0.2f, 0.2f), new SKPoint(0.2f, 0.7f), new SKPoint(0.9f, 0.9f), new SKPoint(0, 0.9f) }, ColorPalette.GetHeaderFillColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        DrawDot(new SKPoint(0.6f, 0.5f), 0.5f, ColorPalette.GetHeaderFillColor(), false);
    }
}

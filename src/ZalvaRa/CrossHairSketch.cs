using SkiaSharp;

namespace ZalvaRa;

/// <summary>
/// Icon showing a cross hair.
/// </summary>
internal sealed class CrossHairSketch : IconDrawer
{
    /// <summary>
    /// Draws the icon content.
    /// </summary>
    protected override void OnPaintContent()
    {
        // Coordinates are in 0–1 units of the icon. The corner diagonal is drawn at 4, twice the
        // width of the ring and cross.
        DrawRing(new SKPoint(0.5f, 0.5f), 0.7f, GetContrastColor(), 2f);
        DrawLine(0.7f, 0.7f, 1f, 1f, GetContrastColor(), 4f);
        DrawLine(0.3f, 0.5f, 0.7f, 0.5f, GetContrastColor(), 2f);
        DrawLine(0.5f, 0.3f, 0.5f, 0.7f, GetContrastColor(), 2f);
    }
}

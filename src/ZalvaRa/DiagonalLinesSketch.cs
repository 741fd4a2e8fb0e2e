using SkiaSharp;

namespace ZalvaRa;

/// <summary>
/// Icon showing a box raised above a base line.
/// </summary>
internal sealed class DiagonalLinesSketch : IconDrawer
{
    /// <summary>
    /// Draws the icon content.
    /// </summary>
    protected override void OnPaintContent()
    {
        // Drawn first, so the box outline and the base line paint over this stroke.
        DrawLine(0.5f, 0.3f, 0.5f, 1f, ColorPalette.GetBorderFillColor(), 3f);
        DrawRectangle(0.1f, 0.0f, 0.8f, 0.4f, ColorPalette.GetStrokePaint(), false, 1f);
        DrawLine(0.15f, 0.95f, 0.85f, 0.95f, ColorPalette.GetHeaderFillColor(), 3f);
    }
}

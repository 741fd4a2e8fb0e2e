/// <summary>
/// Paints hexagon faces in three shades: the stroke paint passed through OffsetChannels with 60,
/// unchanged, and with 30.
/// </summary>
internal sealed class ClockGlyph : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawHexagonFaces(DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 60),
            ColorPalette.GetStrokePaint(),
            DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30));
    }
}

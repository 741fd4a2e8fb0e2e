/// <summary>
/// Paints hexagon faces using the base, stroke, and offset stroke colors.
/// </summary>
internal sealed class ScreenSetupOne : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawHexagonFaces(GetBaseColor(), ColorPalette.GetStrokePaint(), DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30));
    }
}

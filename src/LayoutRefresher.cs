/*
 * Paints its icon as hexagon faces from the stroke paint, a copy of it offset by 30, and the base
 * colour.
 */
using FCore;

internal sealed class LayoutRefresher : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawHexagonFaces(ColorPalette.GetStrokePaint(), DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30), GetBaseColor());
    }
}

/// <summary>
/// Paints a panel icon. It draws three lines meeting at (0.5, 0.4) between an outlined top band
/// from 0 to 0.2 and an outlined bottom band from 0.7 to 1.
/// </summary>
internal sealed class PanelIcon : IconDrawer {
    protected override void OnPaintContent() {
        DrawLine(0.5f, 0.2f, 0.5f, 0.4f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0.25f, 0.8f, 0.5f, 0.4f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0.75f, 0.8f, 0.5f, 0.4f, ColorPalette.GetBorderFillColor(), 2f);
        DrawRectangle(0f, 0f, 1f, 0.2f, ColorPalette.GetStrokePaint(), false, 1f);
        DrawRectangle(0f, 0.7f, 1f, 0.3f, ColorPalette.GetStrokePaint(), false, 1f);
    }
}

/// <summary>
/// Paints an icon of six gray rectangles in fractional coordinates, with each group of two starting
/// at first coordinate 0.0, 0.4 or 0.7.
/// </summary>
internal sealed class SixRegionLayout : IconDrawer {
    protected override void OnPaintContent() {
        DrawRectangle(0.0f, 0.0f, 0.3f, 0.5f, ColorPalette.GraySelect(), false, 1f);
        DrawRectangle(0.0f, 0.6f, 0.6f, 0.5f, ColorPalette.GraySelect(), false, 1f);
        DrawRectangle(0.4f, 0.0f, 0.2f, 0.3f, ColorPalette.GraySelect(), false, 1f);
        DrawRectangle(0.4f, 0.4f, 0.2f, 0.1f, ColorPalette.GraySelect(), false, 1f);
        DrawRectangle(0.7f, 0.0f, 0.3f, 0.2f, ColorPalette.GraySelect(), false, 1f);
        DrawRectangle(0.7f, 0.3f, 0.3f, 0.8f, ColorPalette.GraySelect(), false, 1f);
    }
}

/// <summary>
/// Paints a frame-like icon. It draws two vertical posts, three lines meeting at (0.5, 0.55), a
/// thicker baseline at 0.95 in the header color, an outlined band across the top fifth, and a text
/// label in the contrast color.
/// </summary>
internal sealed class FrameIcon : IconDrawer {
    protected override void OnPaintContent() {
        DrawLine(0.2f, 0.2f, 0.2f, 1f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0.8f, 0.2f, 0.8f, 1f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0.5f, 0.55f, 0.8f, 0.9f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0.5f, 0.55f, 0.2f, 0.9f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0.5f, 0.55f, 0.5f, 0.2f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0f, 0.95f, 1f, 0.95f, ColorPalette.GetHeaderFillColor(), 3f);
        DrawRectangle(0f, 0f, 1f, 0.2f, ColorPalette.GetStrokePaint(), false, 1f);
        DrawText(GetContrastColor(), EncodedStringTable.LookupString(-2032477626), 0.1f, 0.25f, 1f, false);
    }
}

/*
 * Paints two header-coloured strokes slanting toward each other and two gray strokes on one
 * horizontal line, split by a gap between 0.4 and 0.6.
 */
using SkiaSharp;

internal sealed class RegisterDefaultItems : IconDrawer {
    protected override void OnPaintContent() {
        DrawLine(0.2f, 0.7f, 0.4f, 0.3f, ColorPalette.GetHeaderFillColor(), 3f);
        DrawLine(0.8f, 0.7f, 0.6f, 0.3f, ColorPalette.GetHeaderFillColor(), 3f);
        DrawLine(0f, 0.8f, 0.4f, 0.8f, SKColors.Gray, 3f);
        DrawLine(0.6f, 0.8f, 1f, 0.8f, SKColors.Gray, 3f);
    }
}

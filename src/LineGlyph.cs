/// <summary>
/// Draws an icon from five border-color lines, a vertical stem plus two short posts joined to it in
/// a V, and two full-width stroke-paint rectangles, one at each end.
/// </summary>
internal sealed class LineGlyph : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.5f, 0.2f, 0.5f, 1f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0.2f, 0.2f, 0.2f, 0.35f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0.8f, 0.2f, 0.8f, 0.35f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0.2f, 0.35f, 0.5f, 0.65f, ColorPalette.GetBorderFillColor(), 2f);
        DrawLine(0.8f, 0.35f, 0.5f, 0.65f, ColorPalette.GetBorderFillColor(), 2f);
        DrawRectangle(0f, 0.7f, 1f, 0.3f, ColorPalette.GetStrokePaint(), false, 1f);
        DrawRectangle(0f, 0f, 1f, 0.2f, ColorPalette.GetStrokePaint(), false, 1f);
    }
}

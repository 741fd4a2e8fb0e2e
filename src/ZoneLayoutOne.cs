/// <summary>
/// Draws three rectangles in the highlight color at fixed fractional positions, all with the same
/// flag and line value.
/// </summary>
internal sealed class ZoneLayoutOne : IconDrawer
{
    protected override void OnPaintContent()
    {
        this.DrawRectangle(0.0f, 0.0f, 0.3f, 0.5f, ColorPalette.HighlightColor(), false, 1f);
        this.DrawRectangle(0.0f, 0.6f, 0.6f, 0.5f, ColorPalette.HighlightColor(), false, 1f);
        this.DrawRectangle(0.7f, 0.3f, 0.3f, 0.8f, ColorPalette.HighlightColor(), false, 1f);
    }
}

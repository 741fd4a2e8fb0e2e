/// <summary>
/// Draws the icon content: a 2-wide accent-colored line along y 0.9 from x 0.1 to 0.9, then a
/// rectangle in the stroke paint.
/// </summary>
internal sealed class DefaultLayoutBuilder : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.1f, 0.9f, 0.9f, 0.9f, ColorPalette.GetAccentColor(), 2f);
        DrawRectangle(0.25f, 0.25f, 0.5f, 0.5f, ColorPalette.GetStrokePaint(), true, 2f);
    }
}

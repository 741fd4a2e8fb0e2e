/// <summary>
/// Draws an accent-color rectangle, then a looked-up text label in the contrast color.
/// </summary>
internal sealed class WaveGlyph : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0.1f, 0.65f, 0.9f, 0.4f, ColorPalette.GetThemeAccentColor(), false, 1f);
        DrawText(GetContrastColor(), EncodedStringTable.LookupString(-2032477219), 0.1f, 0.1f, 0.85f, true);
    }
}

/// <summary>
/// Draws the number 8 in the theme's accent fill color.
/// </summary>
internal sealed class SmallCountPanel : CanvasBase
{
    protected override void DrawContent()
    {
        DrawNumber(8, ThemeConfig.GetAccentFillColor());
    }
}

/// <summary>
/// Draws the number 19 in the theme's accent fill color.
/// </summary>
internal sealed class LargeCountPanel : CanvasBase
{
    protected override void DrawContent()
    {
        DrawNumber(19, ThemeConfig.GetAccentFillColor());
    }
}

/// <summary>
/// Draws the number 12 in the theme's accent fill color.
/// </summary>
internal sealed class TextIcon : CanvasBase
{
    protected override void OnDraw()
    {
        DrawNumber(12, ThemeConfig.GetAccentFillColor());
    }
}

/// <summary>
/// Configures its canvas to draw the number 16 in the theme's accent fill color.
/// </summary>
internal sealed class IconSpacingRule : CanvasBase
{
    protected override void Configure()
    {
        DrawNumber(16, ThemeConfig.GetAccentFillColor());
    }
}

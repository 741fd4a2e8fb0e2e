/// <summary>
/// Configures its canvas to draw a dot grid in the theme's accent fill color.
/// </summary>
internal sealed class ScaledSpacingRule : CanvasBase
{
    protected override void Configure()
    {
        DrawDotGrid(ThemeConfig.GetAccentFillColor(), 2f);
    }
}

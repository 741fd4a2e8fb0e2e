/// <summary>
/// Draws the number 18 on the canvas in the theme's accent fill color.
/// </summary>
internal sealed class LightingSetup : CanvasBase
{
    protected override void DrawContent()
    {
        DrawNumber(18, ThemeConfig.GetAccentFillColor());
    }
}

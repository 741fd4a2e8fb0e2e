/// <summary>
/// When the theme is applied, passes 10 and the theme's accent fill color to DrawNumber.
/// </summary>
internal sealed class ModeSelector : CanvasBase {

    protected override void ApplyTheme() {
        DrawNumber(10, ThemeConfig.GetAccentFillColor());
    }
}

/// <summary>
/// Draws a cube top in the theme accent color, lightened by offsets of 60 and 30, then a
/// resource-string label in the foreground color.
/// </summary>
internal sealed class SceneSetup : CanvasBase
{
    protected override void DrawContent()
    {
        DrawCubeTop(BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 60), ThemeConfig.GetAccentFillColor(), BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30));
        DrawLabel(ForegroundColor(), ResourceStrings.GetString(1582507575), 0f, 0.05f, 1.5f, false);
    }
}

/// <summary>
/// Draws the theme's logo bitmap as its entire content.
/// </summary>
internal sealed class ImageIcon : CanvasBase
{
    protected override void OnDraw()
    {
        DrawImage(ThemeConfig.GetLogoBitmap());
    }
}

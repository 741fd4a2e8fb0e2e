/// <summary>
/// Draws a cube top in the accent color, a 30-offset accent, and the base color.
/// </summary>
internal sealed class RulerDrawing : CanvasBase
{
    protected override void Draw()
    {
        DrawCubeTop(ThemeConfig.GetAccentFillColor(), BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30), BaseColor());
    }
}

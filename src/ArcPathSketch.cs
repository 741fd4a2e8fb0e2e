/// <summary>
/// Draws a cube top from the accent fill, the base colour and an accent fill offset by 30.
/// </summary>
internal sealed class ArcPathSketch : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawCubeTop(ThemeConfig.GetAccentFillColor(), BaseColor(), BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30));
    }
}

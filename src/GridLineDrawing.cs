/// <summary>
/// Its only drawing step passes 15 and the accent color to DrawNumber.
/// </summary>
internal sealed class GridLineDrawing : CanvasBase
{
    protected override void Draw()
    {
        DrawNumber(15, ThemeConfig.GetAccentFillColor());
    }
}

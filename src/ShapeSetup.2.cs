/// <summary>
/// Draws a line at y 0.9 in the header fill colour, and a rectangle from arguments 0.25, 0.25, 0.5,
/// 0.5 in the accent fill colour.
/// </summary>
internal sealed class ShapeSetup : CanvasBase
{
    protected override void InitializeInternal()
    {
        DrawLine(0.1f, 0.9f, 0.9f, 0.9f, ThemeConfig.GetHeaderFillColor(), 2);
        DrawRectangle(0.25f,0.25f,0.5f,0.5f, ThemeConfig.GetAccentFillColor(), true, 2);
    }
}

/// <summary>
/// Draws five horizontal accent lines from x 0.15 to 1, at y = 1, 0.82, 0.64, 0.46 and 0.28, then
/// one foreground-colored shape.
/// </summary>
internal sealed class GradientPanel : CanvasBase
{
    protected override void Render()
    {
        for (int i = 0; i < 5; i++)
        {
            DrawLine(0.15f, 1f - i * 0.18f, 1f, 1f - i * 0.18f, ThemeConfig.GetAccentFillColor(), 2f);
        }
        DrawShape(0f, 0f, 0.6f, 0.6f, GetForegroundColor(), false, 1f);
    }
}

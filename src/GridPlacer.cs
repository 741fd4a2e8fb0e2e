using System.Windows.Forms;

internal sealed class GridPlacer : CanvasBase
{
    protected override void DrawCanvas()
    {
        // Steps 0, 0.33 and 0.66 stay below 0.9 (a fourth, about 0.99, does not), giving three per
        // axis and nine 0.27-wide squares.
        for (float num = 0f; num < 0.9f; num += 0.33f)
        {
            for (float num2 = 0f; num2 < 0.9f; num2 += 0.33f)
            {
                DrawRectangle(num, num2, 0.27f, 0.27f, ThemeConfig.GetHeaderFillColor(), false, 1f);
            }
        }
    }
}

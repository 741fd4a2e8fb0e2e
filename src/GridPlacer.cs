using System.Windows.Forms;

internal sealed class GridPlacer : CanvasBase
{
    protected override void __n48766b38cd5f3c43dec8519c()
    {
        // Steps 0, 0.33, 0.66 and about 0.99 all stay below 1, giving four per axis and sixteen
        // 0.27-wide squares.
        for (float num = 0f; num < 1f; num += 0.33f)
        {
            for (float num2 = 0f; num2 < 1f; num2 += 0.33f)
            {
                akfh(num, num2, 0.27f, 0.27f, ThemeConfig.GetHeaderFillColor(), false, 1f);
            }
        }
    }
}

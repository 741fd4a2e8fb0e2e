/*
 * Draws a sample on unit coordinates: of a 4x4 grid of quarter-size cells, only the six cells
 * whose column exceeds their row are drawn, each drawn twice, and then one triangle in the header
 * fill color goes on top.
 */
using SkiaSharp;

internal sealed class GridSampleDrawing : CanvasBase
{
    protected override void Store()
    {
        for (int column = 0; column < 4; column++)
        {
            for (int row = 0; row < 4; row++)
            {
                SKColor cellColor = GetSecondaryColor();
                if (column > row)
                {
                    cellColor = GetColor();
                    // For example, column 3, row 1 starts at (0.75, 0.25).
                    DrawQuadrilateral(column * 0.25f, row * 0.25f, 0.25f, 0.25f, cellColor, false, 1f);
                    DrawQuadrilateral(column * 0.25f, row * 0.25f, 0.25f, 0.25f, SKColors.Gray, true, 1f);
                }
            }
        }

        DrawTriangle(new SKPoint[]
        {
            new SKPoint(0.45f, 0.35f),
            new SKPoint(0.4f, 0.8f),
            new SKPoint(0.1f, 0.5f)
        }, ThemeConfig.GetHeaderFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
    }
}

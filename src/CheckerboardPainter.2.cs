/*
 * Draws a 4 by 4 grid of 0.25-sized cells in two passes. The first pass colours each cell from its
 * indices j and k. The second pass redraws every cell in gray with the flag set to true.
 */
using SkiaSharp;

internal sealed class CheckerboardPainter : CanvasBase
{
    protected override void __n48766b38cd5f3c43dec8519c()
    {
        for (int j = 0; j < 4; j++)
        {
            for (int k = 0; k < 4; k++)
            {
                SKColor color = akeo();
                // For example, j=2,k=1 takes aken(), j=k=1 is gray, and j=1,k=2 keeps akeo().
                if (j > k)
                    color = aken();
                else if (j == k)
                    color = SKColors.Gray;

                akfh(j * 0.25f, k * 0.25f, 0.25f, 0.25f, color, false, 1f);
            }
        }

        for (int j = 0; j < 4; j++)
        {
            for (int k = 0; k < 4; k++)
            {
                akfh(j * 0.25f, k * 0.25f, 0.25f, 0.25f, SKColors.Gray, true, 1f);
            }
        }
    }

}

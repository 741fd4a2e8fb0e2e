/*
 * Paints an icon of a 4 by 4 grid in unit coordinates, drawing only cells whose x is greater than
 * y, and writes NEW over it.
 */
using SkiaSharp;

internal sealed class GridPreview2 : IconDrawer
{
    protected override void OnPaintContent()
    {
        for (int x = 0; x < 4; x++)
        {
            for (int y = 0; y < 4; y++)
            {
                SKColor color = GetInverseContrastColor();
                // Six cells pass: one for x 1, two for x 2, three for x 3.
                if (x > y)
                {
                    color = GetContrastColor();
                    DrawRectangle(x * 0.25f, y * 0.25f, 0.25f, 0.25f, color, false, 1);
                    DrawRectangle(x * 0.25f, y * 0.25f, 0.25f, 0.25f, SKColors.Gray, true, 1);
                }
            }
        }

        DrawText(GetContrastColor(), "NEW", 0, 0.5f, 1, false);
    }
}

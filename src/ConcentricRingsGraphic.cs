/*
 * Paints an icon of five horizontal stroke lines and an unfilled square in the contrast color.
 */
using System.Windows.Forms;
using FCore;

sealed class ConcentricRingsGraphic : IconDrawer
{
    protected override void OnPaintContent()
    {
        for (int i = 0; i < 5; i++)
        {
            // y drops by 0.18 each pass: 1.0, 0.82, 0.64, 0.46, 0.28.
            this.DrawLine(0.15f, 1.0f - (i * 0.18f), 1.0f, 1.0f - (i * 0.18f), ColorPalette.GetStrokePaint(), 2.0f);

        }
        this.DrawRectangle(0, 0, 0.6f, 0.6f, GetContrastColor(), false, 1.0f);
    }
}

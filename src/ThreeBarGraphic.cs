/*
 * Paints three unfilled rectangles: a tall one in offset stroke paint, a wide one in the contrast
 * color, and a small one in the inverse contrast color.
 */
using System.Windows.Forms;
using FCore;

sealed class ThreeBarGraphic : IconDrawer
{
    protected override void OnPaintContent()
    {
        this.DrawRectangle(0.25f, 0, 0.5f, 0.8f, DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30), false, 1.0f);
        this.DrawRectangle(0.15f, 0.6f, 0.7f, 0.3f, GetContrastColor(), false, 1.0f);
        this.DrawRectangle(0.5f, 0.7f, 0.2f, 0.15f, GetInverseContrastColor(), false, 1.0f);
    }
}

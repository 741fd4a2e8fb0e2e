/*
 * Paints an icon of one dot numbered 1 in the stroke paint.
 */
using System.Windows.Forms;
using FCore;

sealed class SingleLineGraphic : IconDrawer
{
    protected override void OnPaintContent()
    {
        this.DrawNumberedDot(1, ColorPalette.GetStrokePaint());
    }
}

/*
 * Paints an icon in a 0 to 1 unit square: a four-point front face in the accent colour, a slanted
 * top face in the shade colour, and an orange plus near the upper right.
 */
using System.Net.Http.Json;
using System.Windows.Forms;

internal sealed class ShapeDemoPage : IconDrawer
{
    protected override void OnPaintContent()
    {
        var pt2 = new SkiaSharp.SKPoint[] { new(0f, 0.2f), new(0f, 1f), new(0.8f, 1f), new(0.8f, 0.2f) };
        var pt2t = new SkiaSharp.SKPoint[] { new(0f, 1f), new(0.8f, 1f), new(1f, 0.6f), new(0.2f, 0.6f) };

        this.DrawPolygon(pt2, GetAccentColor(), false, "C1", 1f);
        this.DrawPolygon(pt2t, GetShadeColor(), false, "C1", 1f);
        this.DrawPlus(0.75f, 0.25f, SkiaSharp.SKColors.Orange, 3f);
    }
}

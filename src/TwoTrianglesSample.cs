/*
 * Draws one triangle shape twice, the second copy shifted up by 0.3. The two copies use the accent
 * fill color offset by -60 and by +30, and both carry the same resource-string label.
 */
using System.Linq;

internal sealed class TwoTrianglesSample : CanvasBase
{
    #region Methods
    protected override void DrawCanvas()
    {
        DrawPolygon(new SkiaSharp.SKPoint[] { new(0.2f, 0.5f), new(0.9f, 0.5f), new(0.1f, 0.9f), }.ToArray(),
            BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(),-60), true, ResourceStrings.GetString(1582529214), 1f);
        DrawPolygon(new SkiaSharp.SKPoint[] { new(0.2f, 0.2f), new(0.9f, 0.2f), new(0.1f, 0.6f), }.ToArray(),
            BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(),30), true, ResourceStrings.GetString(1582529214), 1f);
    }
    #endregion Methods
}

/*
 * Draws a numbered dot (argument 16) using ColorPalette's stroke paint.
 */
using FCore.globals;
using SkiaSharp;

internal sealed class DefaultToolPanel : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawNumberedDot(16, ColorPalette.GetStrokePaint());
    }
}

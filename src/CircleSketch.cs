/// <summary>
/// Paints an icon from two dots, a primary-colored one at the center and a smaller stroke-colored
/// one at (0.75, 0.25), then a tick.
/// </summary>
internal class CircleSketch : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDot(new SkiaSharp.SKPoint(0.5f, 0.5f), 0.6f, ColorPalette.GetPrimaryColor(), true);
        DrawDot(new SkiaSharp.SKPoint(0.75f, 0.25f), 0.5f, ColorPalette.GetStrokePaint(), true);
        DrawTick(0.0f, 0.0f);
        return;
    }
}

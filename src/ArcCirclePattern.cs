/// <summary>
/// Paints an icon as a dot centered at (0.5, 0.5), a red arc and a tick.
/// </summary>
internal sealed class ArcCirclePattern : IconDrawer
{

    protected override void OnPaintContent()
    {
        DrawDot(new SkiaSharp.SKPoint(0.5f, 0.5f), 0.8f, ColorPalette.GetStrokePaint(), false);
        DrawArc(SkiaSharp.SKColors.Red, 0.1f, 0.1f, 0.8f, 0.8f, 0, 180f, false, 1f);
        DrawTick(-0.1f, 0.1f);
    }
}

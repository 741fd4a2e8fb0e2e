/// <summary>
/// Paints an icon from a rectangle in the palette fill color and a horizontally centred dot in the
/// stroke color.
/// </summary>
internal sealed class DefaultCurvesPreset : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0.1f, 0.6f, 0.8f, 0.6f, ColorPalette.GetFillColor(),
            false, 1f);
        DrawDot(new SkiaSharp.SKPoint(0.5f, 0.4f), 0.8f,
            ColorPalette.GetStrokeColor(), false);
    }
}

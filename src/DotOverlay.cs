/// <summary>
/// Paints icon content as one numbered dot with the palette stroke paint.
/// </summary>
internal sealed class DotOverlay : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawNumberedDot(8, ColorPalette.GetStrokePaint());
    }
}

/// <summary>
/// Paints the icon with DrawNumberedDot, using 3 and the stroke paint.
/// </summary>
internal sealed class CountOverlay : IconDrawer
{
    /// <inheritdoc />
    protected override void OnPaintContent()
    {
        this.DrawNumberedDot(3, ColorPalette.GetStrokePaint());
    }
}

/// <summary>
/// Draws one numbered dot, passing 7 and the palette's stroke paint colour to DrawNumberedDot.
/// </summary>
internal sealed class SingleColorDemo : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawNumberedDot(7, ColorPalette.GetStrokePaint());
    }
}

/// <summary>
/// Draws a dot numbered 20 with the palette's stroke paint as this icon's content.
/// </summary>
internal sealed class InitializationStep : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawNumberedDot(20, ColorPalette.GetStrokePaint());
    }
}

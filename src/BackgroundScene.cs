/// <summary>
/// Paints a full 0-to-360-degree arc and a rectangle, both in the palette's foreground color.
/// </summary>
internal sealed class BackgroundScene : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawArcStroke(ColorPalette.GetForegroundColor(), 0.3f, 0.1f, 0.4f, 0.8f, 0f, 360f, 2f);
        DrawRectangle(0.1f, 0.5f, 0.8f, 0.5f, ColorPalette.GetForegroundColor(), false, 1f);
    }
}

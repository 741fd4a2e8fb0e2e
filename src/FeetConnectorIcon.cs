using SkiaSharp;

/// <summary>
/// Icon of the feet connector: three support columns whose feet are joined by a bar on the plate.
/// </summary>
internal sealed class FeetConnectorIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.2f, 0.1f, 0.2f, 0.8f, GetContrastColor(), 2f);
        DrawLine(0.5f, 0.1f, 0.5f, 0.8f, GetContrastColor(), 2f);
        DrawLine(0.8f, 0.1f, 0.8f, 0.8f, GetContrastColor(), 2f);
        DrawRectangle(0.1f, 0.8f, 0.8f, 0.1f, GetContrastColor(), false, 1f);
        DrawLine(0f, 0.95f, 1f, 0.95f, GetAccentColor(), 3f);
    }
}

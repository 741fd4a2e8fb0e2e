using SkiaSharp;

/// <summary>
/// Icon of "select all": a dashed frame around two parts standing on the platform.
/// </summary>
internal sealed class PlatformSupportDefinition : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0.05f, 0.05f, 0.9f, 0.8f, GetContrastColor(), true, 1f);
        DrawRectangle(0.2f, 0.4f, 0.25f, 0.4f, GetContrastColor(), false, 1f);
        DrawRectangle(0.55f, 0.25f, 0.25f, 0.55f, GetContrastColor(), false, 1f);
        DrawLine(0f, 0.95f, 1f, 0.95f, GetAccentColor(), 3f);
    }
}

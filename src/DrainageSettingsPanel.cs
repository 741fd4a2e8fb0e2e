using SkiaSharp;

/// <summary>
/// Icon of the drainage hole tool: a hole through a wall with resin running out.
/// </summary>
internal sealed class DrainageSettingsPanel : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.6f, GetContrastColor(), true, 2f);
        DrawFilledOval(GetContrastColor(), 0.4f, 0.6f, 0.2f, 0.2f);
        DrawLine(0.5f, 0.8f, 0.5f, 1f, GetAccentColor(), 2f);
    }
}

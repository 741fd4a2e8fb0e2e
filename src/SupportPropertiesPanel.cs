using SkiaSharp;

/// <summary>
/// Icon of the support mesh command: one support column turned into a solid mesh.
/// </summary>
internal sealed class SupportPropertiesPanel : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.5f, 0.1f, 0.5f, 0.85f, GetContrastColor(), 3f);
        DrawDot(new SKPoint(0.5f, 0.1f), 0.15f, GetContrastColor(), true);
        DrawCube(GetContrastColor(), 0.4f);
        DrawLine(0f, 0.95f, 1f, 0.95f, GetAccentColor(), 3f);
    }
}

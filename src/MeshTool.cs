using SkiaSharp;

/// <summary>
/// Icon drawn for mesh tools.
/// </summary>
internal sealed class MeshTool : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawCube(GetAccentColor(), 1f);
    }
}

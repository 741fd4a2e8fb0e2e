using SkiaSharp;

/// <summary>
/// Icon drawn for mesh tools.
/// </summary>
internal sealed class MeshTool : IconDrawer
{
    public MeshTool(int size)
        : base(size, nameof(MeshTool))
    {
    }

    protected override void OnPaintContent()
    {
        DrawCube(GetAccentColor(), 1f);
    }
}

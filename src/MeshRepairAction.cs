using SkiaSharp;

/// <summary>
/// Icon drawn for mesh repair.
/// </summary>
internal sealed class MeshRepairAction : IconDrawer
{
    public MeshRepairAction(int size)
        : base(size, nameof(MeshRepairAction))
    {
    }

    protected override void OnPaintContent()
    {
        DrawCube(GetAccentColor(), 1f);
        DrawTick(0.1f, 0.1f);
    }
}

using SkiaSharp;

/// <summary>
/// Icon drawn for a linked copy.
/// </summary>
internal sealed class LinkedCopyTool : IconDrawer
{
    public LinkedCopyTool(int size)
        : base(size, nameof(LinkedCopyTool))
    {
    }

    protected override void OnPaintContent()
    {
        DrawCube(GetAccentColor(), 1f);
        DrawLine(0.2f, 0.8f, 0.8f, 0.2f, GetContrastColor(), 1f);
    }
}

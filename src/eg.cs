using SkiaSharp;

/// <summary>
/// Icon drawn for attached objects in the tree.
/// </summary>
internal sealed class eg : IconDrawer
{
    public eg(int size)
        : base(size, nameof(eg))
    {
    }

    protected override void OnPaintContent()
    {
        DrawCube(GetBaseColor(), 1f);
    }
}

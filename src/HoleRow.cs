using SkiaSharp;

/// <summary>
/// Icon drawn for the hole rows of the mesh check table.
/// </summary>
internal sealed class HoleRow : IconDrawer
{
    public HoleRow(int size)
        : base(size, nameof(HoleRow))
    {
    }

    protected override void OnPaintContent()
    {
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.8f, GetBaseColor(), false, 1f);
        DrawRing(new SKPoint(0.5f, 0.5f), 0.45f, GetContrastColor(), 2f);
    }
}

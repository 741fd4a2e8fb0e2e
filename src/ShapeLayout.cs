using SkiaSharp;

/// <summary>
/// Icon drawn for disjoint parts.
/// </summary>
internal sealed class ShapeLayout : IconDrawer
{
    public ShapeLayout(int size)
        : base(size, nameof(ShapeLayout))
    {
    }

    protected override void OnPaintContent()
    {
        DrawRectangle(0.1f, 0.1f, 0.35f, 0.35f, GetAccentColor(), false, 1f);
        DrawRectangle(0.55f, 0.55f, 0.35f, 0.35f, GetAccentColor(), false, 1f);
    }
}

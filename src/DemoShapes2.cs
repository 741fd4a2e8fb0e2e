using SkiaSharp;

/// <summary>
/// Icon drawn for planar hole fill.
/// </summary>
internal sealed class DemoShapes2 : IconDrawer
{
    public DemoShapes2(int size)
        : base(size, nameof(DemoShapes2))
    {
    }

    protected override void OnPaintContent()
    {
        DrawRing(new SKPoint(0.5f, 0.5f), 0.7f, GetContrastColor(), 2f);
        DrawLine(0.15f, 0.5f, 0.85f, 0.5f, GetAccentColor(), 2f);
    }
}

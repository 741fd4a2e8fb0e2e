using SkiaSharp;

/// <summary>
/// Icon drawn for a hole in a mesh.
/// </summary>
internal sealed class HoleIcon : IconDrawer
{
    public HoleIcon(int size)
        : base(size, nameof(HoleIcon))
    {
    }

    protected override void OnPaintContent()
    {
        DrawRing(new SKPoint(0.5f, 0.5f), 0.7f, GetContrastColor(), 2f);
        DrawDot(new SKPoint(0.5f, 0.5f), 0.3f, GetAccentColor(), false);
    }
}

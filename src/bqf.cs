using SkiaSharp;

/// <summary>
/// Icon drawn for selection.
/// </summary>
internal sealed class bqf : IconDrawer
{
    public bqf(int size)
        : base(size, nameof(bqf))
    {
    }

    protected override void OnPaintContent()
    {
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.8f, GetContrastColor(), true, 1f);
    }
}

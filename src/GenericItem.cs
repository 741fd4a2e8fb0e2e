using SkiaSharp;

/// <summary>
/// Icon drawn for a generic item.
/// </summary>
internal sealed class GenericItem : IconDrawer
{
    public GenericItem(int size)
        : base(size, nameof(GenericItem))
    {
    }

    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.5f, GetAccentColor(), true);
    }
}

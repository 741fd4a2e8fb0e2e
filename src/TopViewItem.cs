using SkiaSharp;

/// <summary>
/// Icon drawn for the top view.
/// </summary>
internal sealed class TopViewItem : IconDrawer
{
    public TopViewItem(int size)
        : base(size, nameof(TopViewItem))
    {
    }

    protected override void OnPaintContent()
    {
        DrawRectangle(0.15f, 0.15f, 0.7f, 0.7f, GetAccentColor(), true, 2f);
    }
}

using SkiaSharp;

/// <summary>
/// Icon drawn for the holes page.
/// </summary>
internal sealed class HolesPageView : IconDrawer
{
    public HolesPageView(int size)
        : base(size, nameof(HolesPageView))
    {
    }

    protected override void OnPaintContent()
    {
        DrawRing(new SKPoint(0.3f, 0.5f), 0.3f, GetContrastColor(), 1f);
        DrawRing(new SKPoint(0.7f, 0.5f), 0.3f, GetContrastColor(), 1f);
    }
}

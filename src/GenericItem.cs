using SkiaSharp;

/// <summary>
/// Icon drawn for a generic item.
/// </summary>
internal sealed class GenericItem : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.5f, GetAccentColor(), true);
    }
}

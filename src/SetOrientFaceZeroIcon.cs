using SkiaSharp;

/// <summary>
/// Icon drawn for orienting a face down.
/// </summary>
internal sealed class SetOrientFaceZeroIcon : IconDrawer
{
    public SetOrientFaceZeroIcon(int size)
        : base(size, nameof(SetOrientFaceZeroIcon))
    {
    }

    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[] { new SKPoint(0.1f, 0.9f), new SKPoint(0.9f, 0.9f), new SKPoint(0.5f, 0.4f) }, GetAccentColor(), true, EncodedStringTable.LookupString(-2032477356), 1f);
        DrawArrow(GetContrastColor(), GetAccentColor(), new SKPoint(0.5f, 0.1f), new SKPoint(0.5f, 0.6f), 1f, 2f);
    }
}

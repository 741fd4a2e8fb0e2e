using SkiaSharp;

/// <summary>
/// Icon drawn for aligning a face.
/// </summary>
internal sealed class cld : IconDrawer
{
    public cld(int size)
        : base(size, nameof(cld))
    {
    }

    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[] { new SKPoint(0.1f, 0.6f), new SKPoint(0.9f, 0.6f), new SKPoint(0.7f, 0.9f), new SKPoint(0.3f, 0.9f) }, GetAccentColor(), true, EncodedStringTable.LookupString(-2032477356), 1f);
    }
}

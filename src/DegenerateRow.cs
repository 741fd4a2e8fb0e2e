using SkiaSharp;

/// <summary>
/// Icon drawn for the degenerate faces row of the mesh check table.
/// </summary>
internal sealed class DegenerateRow : IconDrawer
{
    public DegenerateRow(int size)
        : base(size, nameof(DegenerateRow))
    {
    }

    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[] { new SKPoint(0.1f, 0.8f), new SKPoint(0.9f, 0.8f), new SKPoint(0.5f, 0.7f) }, GetAccentColor(), true, EncodedStringTable.LookupString(-2032477356), 1f);
    }
}

using SkiaSharp;

/// <summary>
/// Icon drawn for the move command.
/// </summary>
internal sealed class CornerTriangles : IconDrawer
{
    public CornerTriangles(int size)
        : base(size, nameof(CornerTriangles))
    {
    }

    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[] { new SKPoint(0f, 0f), new SKPoint(0.4f, 0f), new SKPoint(0f, 0.4f) }, GetAccentColor(), false, null, 1f);
        DrawPolygon(new SKPoint[] { new SKPoint(1f, 1f), new SKPoint(0.6f, 1f), new SKPoint(1f, 0.6f) }, GetAccentColor(), false, null, 1f);
    }
}

using SkiaSharp;

/// <summary>
/// Icon drawn for the inverted normals row of the mesh check table.
/// </summary>
internal sealed class NormalRow : IconDrawer
{
    public NormalRow(int size)
        : base(size, nameof(NormalRow))
    {
    }

    protected override void OnPaintContent()
    {
        DrawArrow(GetContrastColor(), GetAccentColor(), new SKPoint(0.5f, 0.9f), new SKPoint(0.5f, 0.1f), 2f, 2f);
        DrawLine(0.1f, 0.9f, 0.9f, 0.9f, GetContrastColor(), 2f);
    }
}

/// <summary>
/// Draws a ring with a horizontal bar in coordinates from 0 to 1. When not highlighted it is green
/// and adds a vertical bar to form a plus; when highlighted it is dark red with the horizontal bar
/// alone.
/// </summary>
internal sealed class StatusIcon : IconDrawer
{
    public bool IsHighlighted;

    public StatusIcon(int size) : base(size, EncodedStringTable.LookupString(-2032477978))
    {
        this.IsHighlighted = false;
    }

    protected override void OnPaintContent()
    {
        SkiaSharp.SKColor color = SkiaSharp.SKColors.DarkRed;
        if (!this.IsHighlighted)
        {
            color = SkiaSharp.SKColors.Green;
        }
        this.DrawRing(new SkiaSharp.SKPoint(x: 0.5f, y: 0.5f), 0.9f, color, 1f);
        if (!this.IsHighlighted)
        {
            this.DrawLine(0.5f, 0.25f, 0.5f, 0.75f, color, 1f);
        }
        this.DrawLine(0.25f, 0.5f, 0.75f, 0.5f, color, 1f);
    }
}

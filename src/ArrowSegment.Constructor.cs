using SkiaSharp;

/// <summary>Plain segment without a head, for line sets coloured at draw time (the platform grid).</summary>
public partial struct ArrowSegment
{
    public ArrowSegment(Vector33 begin, Vector33 end)
        : this(begin, end, SKColors.Black, null, 1f, false, false)
    {
    }
}

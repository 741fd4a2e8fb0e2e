using SkiaSharp;

/// <summary>A plain segment (no arrow head) for geometry that is only rasterised, where colour plays no part.</summary>
public partial struct ArrowSegment
{
    public ArrowSegment(Vector33 begin, Vector33 end) : this(begin, end, SKColors.White)
    {
    }
}

/// <summary>
/// Accumulates the bounding box and count of integer points given to AddPoint; until the first
/// point, each minimum holds int.MaxValue and each maximum int.MinValue.
/// </summary>
public sealed class BoundsTracker2
{
    public int Count;
    public bool Marked;
    /// <summary>
    /// With Count at zero, MinX exceeds MaxX, so an empty tracker's extents are inverted rather
    /// than zero-sized.
    /// </summary>
    public int MinX = 2147483647;
    public int MaxX = -2147483648;
    public int MinY = 2147483647;
    public int MaxY = -2147483648;
    public BoundsTracker2() { }

    public void AddPoint(int x, int y)
    {
        MaxX = System.Math.Max(MaxX, x);
        MinX = System.Math.Min(MinX, x);
        MaxY = System.Math.Max(MaxY, y);
        MinY = System.Math.Min(MinY, y);
        Count++;
    }
}

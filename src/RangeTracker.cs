/*
 * Tracks the integer bounding box and the count of points passed to IncludePoint.
 */
using System;

public sealed class RangeTracker
{
    /// <summary>
    /// Minimums start at int.MaxValue and maximums at int.MinValue, so the first point sets all
    /// four bounds; with no points the bounds stay inverted and Count is 0.
    /// </summary>
    public int MinX = int.MaxValue;
    public int MaxX = int.MinValue;

    public int MinY = int.MaxValue;
    public int MaxY = int.MinValue;

    public int Count = 0;

    public bool Initialized;

    public RangeTracker()
    {
        
    }

    public void IncludePoint(int x, int y)
    {
        MaxX = Math.Max(MaxX, x);
        MinX = Math.Min(MinX, x);
        MaxY = Math.Max(MaxY, y);
        MinY = Math.Min(MinY, y);
        Count++;
    }
}

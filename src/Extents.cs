/*
 * Public fields for an extent: minimum and maximum, center, size, a corner array, flags and a
 * count.
 */
using System;

public partial struct Extents
{
    public Vector33 Min;
    public Vector33 Max;
    /// <summary>
    /// Corners is an array, so copying the struct copies only the reference, and both copies then
    /// share one array.
    /// </summary>
    public Vector33[] Corners;
    public Vector33 Center;
    public uint Flags;
    public int Count;
    public Vector33 Size;
}

using System;
/// <summary>A horizontal run of pixels in one image row: start column, length (at most 255) and grey value.</summary>
public struct SegmentRange
{
    public int Start;
    public int Length;
    public byte Value;

    public SegmentRange(int start, int length, byte value)
    {
        Start = start;
        Length = length;
        Value = value;
    }

    /// <summary>First column after the run.</summary>
    public int End { get { return Start + Length; } }
}

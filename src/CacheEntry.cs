/*
 * Holds a byte buffer, an offset and a length into it, and a timestamp.
 */
using System;

internal sealed class CacheEntry
{
    /// <summary>
    /// Data starts as null and Timestamp starts as DateTime.MinValue until they are assigned.
    /// </summary>
    public byte[] Data;
    public int Offset;
    public int Length;
    public DateTime Timestamp;
}

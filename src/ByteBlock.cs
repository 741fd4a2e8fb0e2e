/*
 * Holds a segment of a byte array, given by offset and length, with a timestamp.
 */
#nullable enable
using System;

internal sealed class ByteBlock
{
    public byte[]? Bytes;
    public int Offset;
    public int Length;
    public DateTime Timestamp;
}

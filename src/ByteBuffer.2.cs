/*
 * Wraps a byte array of fixed size with an InUse flag; ClearBytes zeroes its contents in place and
 * keeps the same array.
 */
using System;

public sealed class ByteBuffer
{
    public byte[] Data;
    public bool InUse;

    public ByteBuffer(int ms)
    {
        Data = new byte[ms];
    }

    public void ClearBytes()
    {
        Array.Clear(Data);
    }
}

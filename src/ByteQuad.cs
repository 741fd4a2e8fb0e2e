/*
 * Holds four bytes as a value type and turns them into a 32-bit unsigned integer or
 * comma-separated text.
 */
using System;

internal struct ByteQuad
{
    public byte First;
    public byte Second;
    public byte Third;
    public byte Fourth;

    /// <summary>
    /// Reads b[0] to b[3] only; a shorter array throws IndexOutOfRangeException.
    /// </summary>
    public ByteQuad(byte[] b)
    {
        First = b[0];
        Second = b[1];
        Third = b[2];
        Fourth = b[3];
    }

    public ByteQuad(byte first, byte second, byte third, byte fourth)
    {
        First = first;
        Third = third;
        Fourth = fourth;
        Second = second;
    }

    public uint ToUInt32()
    {
        byte[] buff = new byte[4];
        buff[0] = First;
        buff[1] = Second;
        buff[2] = Third;
        buff[3] = Fourth;
        // BitConverter uses machine byte order: on little-endian hardware (0,1,0,0) gives 256.
        return BitConverter.ToUInt32(buff, 0);
    }

    public override string ToString()
    {
        return First + "," + Second + "," + Third + "," + Fourth;
    }
}

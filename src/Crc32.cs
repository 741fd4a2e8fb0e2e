/*
 * Computes a CRC-32 over bytes with the reflected polynomial 0xEDB88320, using a 256-entry table
 * built once in the constructor. The running value lives in the public Checksum field, which Value
 * and crc expose under other names. Each Update overload folds bytes into that value one at a
 * time, so calls can be chained across several buffers. Checksum starts at zero, and no final XOR
 * is applied here.
 */
using System.Collections.Generic;

internal sealed class Crc32
{
    private readonly uint[] table = new uint[256];

    public uint Checksum;

    /// <summary>Same running state as Checksum (the name ProjectFile and ProjectFileSaver read).</summary>
    public uint Value
    {
        get { return Checksum; }
        set { Checksum = value; }
    }

    /// <summary>Same running state as Checksum (the name some callers use).</summary>
    public uint crc
    {
        get { return Checksum; }
        set { Checksum = value; }
    }

    public Crc32()
    {
        for (uint i = 0; i < 256; i++)
        {
            var checksum = i;
            for (var j = 0; j < 8; j++)
            {
                if ((checksum & 1) == 0)
                {
                    checksum >>= 1;
                }
                else
                {
                    // An odd low bit means shift and XOR in the polynomial. For example, i=1 gives
                    // table[1]=0x77073096 after the eight steps.
                    checksum = checksum >> 1 ^ 0xEDB88320;
                }
            }

            this.table[i] = checksum;
        }
    }

    public void Update(byte[] buffer, int offset, int count)
    {
        // Covers buffer[offset] through buffer[offset+count-1]. A count of 0 leaves Checksum
        // unchanged.
        for (var i = offset; i < offset + count; i++)
        {
            // The low byte of the running value XOR the input byte picks the table entry, which is
            // then XORed with the value shifted right by 8.
            var b = (byte)Checksum;
            b ^= buffer[i];
            Checksum = table[(ushort)b] ^ Checksum >> 8;
        }
    }

    /// <summary>
    /// Gives the same result as calling Update(buffer, 0, buffer.Length) for each array in list
    /// order.
    /// </summary>
    public void Update(List<byte[]> buffers)
    {
        var array = default(byte[]);
        int i;
        foreach (var bytes in buffers)
        {
            array = bytes;
            for (i = 0; i < array.Length; i++)
            {
                var b = (byte)Checksum;
                b ^= array[i];
                Checksum = table[(ushort)b] ^ Checksum >> 8;
            }
        }
    }

    /// <summary>Same as Update(List&lt;byte[]&gt;).</summary>
    public void UpdateAll(List<byte[]> buffers)
    {
        Update(buffers);
    }

    public void Update(byte value)
    {
        var b = (byte)Checksum;
        b ^= value;
        Checksum = table[(ushort)b] ^ Checksum >> 8;
    }
}

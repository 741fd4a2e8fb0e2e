using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SkiaSharp;

sealed class Crc32
{
    readonly uint[] table = new uint[256];
    /// <summary>
    /// Running state carried across calls. No initial value or final inversion is applied here, so
    /// a caller wanting the standard CRC-32 result sets crc before and inverts it after.
    /// </summary>
    public uint crc;

    public Crc32()
    {
        for (uint i = 0; i != 256; i++)
        {
            var value = i;
            for (var bit = 0; bit != 8; bit++)
            {
                // Table built from the reflected CRC-32 polynomial, one entry per possible byte.
                if ((value & 1) == 0) value >>= 1;
                else value = (value >> 1) ^ 0xEDB88320;
            }

            table[i] = value;
        }
    }

    public void Update(byte[] buffer, int offset, int count)
    {
        // offset and count must stay within buffer, or indexing throws partway with crc already
        // changed.
        for (var i = offset; i < offset + count; i++)
        {
            var index = (byte) this.crc;
            index = (byte) (index ^ buffer[i]);
            this.crc = this.table[index] ^ (this.crc >> 8);
        }
    }

    public void UpdateAll(List<byte[]> buffers)
    {
        foreach (var buffer in buffers)
        {
            for (var i = 0; i != buffer.Length; i++)
            {
                var index = (byte) this.crc;
                index = (byte) (index ^ buffer[i]);
                this.crc = this.table[index] ^ (this.crc >> 8);
            }
        }
    }

    public void Update(byte value)
    {
        var index = (byte) this.crc;
        index = (byte) (index ^ value);
        this.crc = this.table[index] ^ (this.crc >> 8);
    }
}

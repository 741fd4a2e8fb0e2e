/*
 * Holds four address bytes as separate fields and converts them to a number or to text.
 */
using System;

internal struct IPv4Address
{
    public byte Octet0;

    public byte Octet1;

    public byte Octet2;

    public byte Octet3;

    /// <summary>
    /// This reads the first four elements of the array.
    /// </summary>
    public IPv4Address(byte[] bytes)
    {
        this.Octet0 = bytes[0];
        this.Octet1 = bytes[1];
        this.Octet2 = bytes[2];
        this.Octet3 = bytes[3];
    }

    public IPv4Address(byte octet0, byte octet1, byte octet2, byte octet3)
    {
        this.Octet0 = octet0;
        this.Octet2 = octet2;
        this.Octet3 = octet3;
        this.Octet1 = octet1;
    }

    /// <summary>
    /// The bytes go in field order, and BitConverter uses the machine's byte order; on a
    /// little-endian machine, Octet0 becomes the lowest byte.
    /// </summary>
    public uint AsUInt32()
    {
        var array = new byte[4];
        array[0] = this.Octet0;
        array[1] = this.Octet1;
        array[2] = this.Octet2;
        var array2 = array;
        array2[3] = this.Octet3;
        return BitConverter.ToUInt32(array2, 0);
    }

    public override string ToString()
    {
        // The four octets are written as decimal numbers, with the same looked-up separator string
        // placed between each pair.
        var array = new string[7];
        array[0] = this.Octet0.ToString();
        array[1] = EncodedStringTable.LookupString(-2032509674);
        array[2] = this.Octet1.ToString();
        array[3] = EncodedStringTable.LookupString(-2032509674);
        array[4] = this.Octet2.ToString();
        array[5] = EncodedStringTable.LookupString(-2032509674);
        array[6] = this.Octet3.ToString();
        return string.Concat(array);
    }
}

/*
 * Converts an even-length hex string into bytes, two digits per byte with the first digit as the
 * high nibble, and folds bytes into a one-byte XOR checksum; an odd length throws.
 */
using System;

internal sealed class HexCodec
{
    public static byte XorChecksum(byte[] b)
    {
        byte sum = 0;
        foreach (byte bs in b)
        {
            sum ^= bs;
        }
        return sum;
    }

    public static byte ChecksumFromHex(String text)
    {
        return XorChecksum(HexToBytes(text));
    }

    public static byte[] HexToBytes(string hex)
    {
        if (hex.Length % 2 == 1)
        {
            throw new Exception(EncodedStringTable.LookupString(-2032505518));
        }

        byte[] bytes = new byte[hex.Length >> 1];
        for (int i = 0; i < hex.Length >> 1; i++)
        {
            bytes[i] = (byte)((HexDigitValue(hex[i << 1]) << 4) + HexDigitValue(hex[(i << 1) + 1]));
        }
        return bytes;
    }

    public static int HexDigitValue(char hex)
    {
        int value = hex;
        // Codes below ':' (58) lose 48, codes below 'a' lose 55 and the rest lose 87, so 'B' (66)
        // gives 11 and 'f' (102) gives 15.
        return value - (value < 58 ? 48 : value < 97 ? 55 : 87);
    }
}

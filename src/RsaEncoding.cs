/*
 * Converts RSA keys to and from DER bytes: a public key as a SEQUENCE of modulus and exponent, a
 * private key as a SEQUENCE of a zero version and the eight RSAParameters fields. Export builds
 * the SEQUENCE content in an inner stream first, because its length must be written before it;
 * WriteLength and WriteInteger give the DER length and INTEGER encodings. Import decodes base64,
 * passes the outer tag and length and reads each INTEGER in turn with ReadInteger, which pads
 * private fields back to the sizes RSAParameters expects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

internal sealed class RsaEncoding
{
    public static byte[] ExportPublicKeyBytes(ref RSAParameters parameters)
    {
        using MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        // 48 is the DER SEQUENCE tag that wraps the integers.
        writer.Write((byte)48);
        using (MemoryStream inner = new MemoryStream())
        {
            BinaryWriter innerWriter = new BinaryWriter(inner);
            WriteInteger(innerWriter, parameters.Modulus, isUnsignedBigInteger: true);
            WriteInteger(innerWriter, parameters.Exponent, isUnsignedBigInteger: true);
            int length = (int) inner.Length;
            WriteLength(writer, length);
            // GetBuffer can be longer than the written data, so only length bytes are copied.
            writer.Write(inner.GetBuffer(), 0, length);
        }

        return stream.ToArray();
    }

    public static void ImportPublicKey(string base64, ref RSAParameters parameters)
    {
        using MemoryStream stream = new MemoryStream(Convert.FromBase64String(base64));
        using BinaryReader reader = new BinaryReader(stream);
        // The SEQUENCE tag byte and its length are consumed only to reach the first INTEGER.
        reader.ReadByte();
        ReadLength(reader);
        // -1 turns off padding, so modulus and exponent keep their encoded size less any leading
        // zero byte.
        byte[] modulus = ReadInteger(reader, -1);
        byte[] exponent = ReadInteger(reader, -1);
        parameters.Modulus = modulus;
        parameters.Exponent = exponent;
    }

    public static byte[] ExportPrivateKeyBytes(ref RSAParameters parameters)
    {
        using MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write((byte)48);
        using (MemoryStream inner = new MemoryStream())
        {
            BinaryWriter innerWriter = new BinaryWriter(inner);
            // A one-byte zero array encodes the version INTEGER as 0.
            WriteInteger(innerWriter, new byte[1], isUnsignedBigInteger: true);
            WriteInteger(innerWriter, parameters.Modulus, isUnsignedBigInteger: true);
            WriteInteger(innerWriter, parameters.Exponent, isUnsignedBigInteger: true);
            WriteInteger(innerWriter, parameters.D, isUnsignedBigInteger: true);
            WriteInteger(innerWriter, parameters.P, isUnsignedBigInteger: true);
            WriteInteger(innerWriter, parameters.Q, isUnsignedBigInteger: true);
            WriteInteger(innerWriter, parameters.DP, isUnsignedBigInteger: true);
            WriteInteger(innerWriter, parameters.DQ, isUnsignedBigInteger: true);
            WriteInteger(innerWriter, parameters.InverseQ, isUnsignedBigInteger: true);
            int length = (int) inner.Length;
            WriteLength(writer, length);
            writer.Write(inner.GetBuffer(), 0, length);
        }

        return stream.ToArray();
    }

    public static void ImportPrivateKey(string base64, ref RSAParameters parameters)
    {
        using MemoryStream stream = new MemoryStream(Convert.FromBase64String(base64));
        using BinaryReader reader = new BinaryReader(stream);
        reader.ReadByte();
        ReadLength(reader);
        // The version INTEGER is read and discarded.
        ReadInteger(reader, -1);
        parameters.Modulus = ReadInteger(reader, -1);
        parameters.Exponent = ReadInteger(reader, -1);
        int modulusLength = parameters.Modulus.Length;
        // Half the modulus length rounded up: a 256-byte modulus gives 128, and a 255-byte one
        // also gives 128.
        int halfLength = modulusLength / 2;
        if (modulusLength % 2 > 0)
        {
            halfLength++;
        }

        // Padding restores leading zero bytes that DER drops, since RSAParameters needs D as long
        // as Modulus and the other CRT fields half that length.
        parameters.D = ReadInteger(reader, modulusLength);
        parameters.P = ReadInteger(reader, halfLength);
        parameters.Q = ReadInteger(reader, halfLength);
        parameters.DP = ReadInteger(reader, halfLength);
        parameters.DQ = ReadInteger(reader, halfLength);
        parameters.InverseQ = ReadInteger(reader, halfLength);
    }

    private static void WriteLength(BinaryWriter writer, int length)
    {
        if (length < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(1582417337), ResourceStrings.GetString(1582417330));
        }

        // Short form: lengths 0 to 127 fit in one byte.
        if (length < 128)
        {
            writer.Write((byte) length);
            return;
        }

        // Long form counts the big-endian bytes needed, writes that count with the top bit set,
        // then the bytes. Example: 300 needs two bytes and is written 0x82 0x01 0x2C.
        int remaining = length;
        int byteCount = 0;
        while (remaining > 0)
        {
            remaining >>= 8;
            byteCount++;
        }

        writer.Write((byte) (byteCount | 0x80));
        for (int i = byteCount - 1; i >= 0; i--)
        {
            writer.Write((byte) (length >> 8 * i));
        }
    }

    private static int ReadLength(BinaryReader reader)
    {
        int length = reader.ReadByte();
        // A clear top bit means the byte itself is the length.
        if (length >>> 7 == 0)
        {
            return length;
        }

        // 0x80 alone marks an indefinite length, returned as -1.
        if (128 == length)
        {
            return -1;
        }

        if (length < 0)
        {
            throw new EndOfStreamException(ResourceStrings.GetString(1582417484));
        }

        // 0xFF is reserved as a first length byte and rejected.
        if (255 == length)
        {
            throw new IOException(ResourceStrings.GetString(1582417515));
        }

        int byteCount = length & 0x7F;
        int count = 0;
        length = 0;
        do
        {
            int next = reader.ReadByte();
            if (next < 0)
            {
                throw new EndOfStreamException(ResourceStrings.GetString(1582417470));
            }

            // Stops before another shift once the value uses more than 23 bits, keeping the result
            // within a positive int.
            if (length >>> 23 != 0)
            {
                throw new IOException(ResourceStrings.GetString(1582417631));
            }

            length = (length << 8) + next;
            count++;
        } while (count < byteCount);

        return length;
    }

    private static void WriteInteger(BinaryWriter writer, byte[] value, bool isUnsignedBigInteger)
    {
        writer.Write((byte)2);
        // Leading zero bytes are counted so the encoding can leave them out.
        int prefixZeros = 0;
        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] != 0)
            {
                break;
            }

            prefixZeros++;
        }

        // An empty or all-zero value still encodes as one 0 byte, since DER needs at least one
        // content byte.
        if (value.Length - prefixZeros == 0)
        {
            WriteLength(writer, 1);
            writer.Write((byte)0);
            return;
        }

        // A set top bit would read as negative, so unsigned values get a 0 byte prepended: a
        // 256-byte modulus starting 0xC3 encodes with length 257.
        if (isUnsignedBigInteger && value[prefixZeros] > 127)
        {
            WriteLength(writer, value.Length - prefixZeros + 1);
            writer.Write((byte)0);
        }
        else
        {
            WriteLength(writer, value.Length - prefixZeros);
        }

        for (int i = prefixZeros; i < value.Length; i++)
        {
            writer.Write(value[i]);
        }
    }

    private static byte[] ReadInteger(BinaryReader reader, int minLength)
    {
        List<byte> bytes = new List<byte>();
        if (reader.ReadByte() != 2)
        {
            throw new Exception(ResourceStrings.GetString(1582417641));
        }

        int length = ReadLength(reader);
        // A one-byte integer is kept as it is, even 0, so an all-zero value comes back as a single
        // 0 byte.
        if (length == 1)
        {
            bytes.Add(reader.ReadByte());
        }
        else
        {
            for (int i = 0; i < length; i++)
            {
                byte value = reader.ReadByte();
                // Only a zero in the first position is dropped, undoing the sign byte that
                // WriteInteger adds; later zeros are kept.
                if (i != 0 || value != 0)
                {
                    bytes.Add(value);
                }
            }
        }

        if (minLength > 0)
        {
            while (bytes.Count < minLength)
            {
                bytes.Insert(0, 0);
            }
        }

        return bytes.ToArray();
    }

    /// <summary>
    /// Compares all eight fields in order and returns false at the first one that differs.
    /// </summary>
    public static bool KeysEqual(ref RSAParameters first, ref RSAParameters second)
    {
        if (!ByteArrayEquality.AreEqual(first.Modulus, second.Modulus))
        {
            return false;
        }

        if (!ByteArrayEquality.AreEqual(first.Exponent, second.Exponent))
        {
            return false;
        }

        if (!ByteArrayEquality.AreEqual(first.D, second.D))
        {
            return false;
        }

        if (!ByteArrayEquality.AreEqual(first.P, second.P))
        {
            return false;
        }

        if (!ByteArrayEquality.AreEqual(first.Q, second.Q))
        {
            return false;
        }

        if (!ByteArrayEquality.AreEqual(first.DP, second.DP))
        {
            return false;
        }

        if (!ByteArrayEquality.AreEqual(first.DQ, second.DQ))
        {
            return false;
        }

        if (!ByteArrayEquality.AreEqual(first.InverseQ, second.InverseQ))
        {
            return false;
        }

        return true;
    }
}

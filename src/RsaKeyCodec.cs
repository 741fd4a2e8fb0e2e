/*
 * Converts RSAParameters to and from DER-encoded ASN.1 in PKCS#1 field order. A public key is a
 * SEQUENCE of modulus and exponent. A private key is a SEQUENCE holding a zero version, then
 * modulus, exponent, D, P, Q, DP, DQ and InverseQ. The export methods build the INTEGER elements
 * in a second stream first, because the outer SEQUENCE length must be written before its content.
 * Export returns raw bytes, while import expects Base64 text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

internal sealed class RsaKeyCodec
{
	public static byte[] ExportPublicKey(ref RSAParameters rsaParameters)
	{
		using MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		// 0x30 is the DER SEQUENCE tag; its length is written only after the inner content has
		// been measured.
		binaryWriter.Write((byte)48);
		using MemoryStream memoryStream2 = new MemoryStream();
		{
			BinaryWriter binaryWriter2 = new BinaryWriter(memoryStream2);
			WriteInteger(binaryWriter2, rsaParameters.Modulus, forceUnsigned: true);
			WriteInteger(binaryWriter2, rsaParameters.Exponent, forceUnsigned: true);
			int num = (int)memoryStream2.Length;
			WriteLength(binaryWriter, num);
			// GetBuffer can return more bytes than were written, so only num bytes are copied.
			binaryWriter.Write(memoryStream2.GetBuffer(), 0, num);
		}
		return memoryStream.ToArray();
	}

	public static void ImportPublicKey(string data, ref RSAParameters rsaParameters)
	{
		using MemoryStream input = new MemoryStream(Convert.FromBase64String(data));
		using BinaryReader binaryReader = new BinaryReader(input);
		// Consumes the SEQUENCE tag and length without using either, so reading continues directly
		// at the modulus INTEGER.
		binaryReader.ReadByte();
		ReadLength(binaryReader);
		// Passing -1 skips padding, so the modulus keeps its encoded length minus any dropped sign
		// byte.
		byte[] modulus = ReadInteger(binaryReader, -1);
		byte[] exponent = ReadInteger(binaryReader, -1);
		rsaParameters.Modulus = modulus;
		rsaParameters.Exponent = exponent;
	}

	public static byte[] ExportPrivateKey(ref RSAParameters rsaParameters)
	{
		using MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		binaryWriter.Write((byte)48);
		using MemoryStream memoryStream2 = new MemoryStream();
		{
			BinaryWriter binaryWriter2 = new BinaryWriter(memoryStream2);
			// A one-byte zero array is written as 02 01 00, the version field that precedes the
			// key integers.
			WriteInteger(binaryWriter2, new byte[1], forceUnsigned: true);
			WriteInteger(binaryWriter2, rsaParameters.Modulus, forceUnsigned: true);
			WriteInteger(binaryWriter2, rsaParameters.Exponent, forceUnsigned: true);
			WriteInteger(binaryWriter2, rsaParameters.D, forceUnsigned: true);
			WriteInteger(binaryWriter2, rsaParameters.P, forceUnsigned: true);
			WriteInteger(binaryWriter2, rsaParameters.Q, forceUnsigned: true);
			WriteInteger(binaryWriter2, rsaParameters.DP, forceUnsigned: true);
			WriteInteger(binaryWriter2, rsaParameters.DQ, forceUnsigned: true);
			WriteInteger(binaryWriter2, rsaParameters.InverseQ, forceUnsigned: true);
			int num = (int)memoryStream2.Length;
			WriteLength(binaryWriter, num);
			binaryWriter.Write(memoryStream2.GetBuffer(), 0, num);
		}
		return memoryStream.ToArray();
	}

	public static void ImportPrivateKey(string data, ref RSAParameters rsaParameters)
	{
		using MemoryStream input = new MemoryStream(Convert.FromBase64String(data));
		using BinaryReader binaryReader = new BinaryReader(input);
		binaryReader.ReadByte();
		ReadLength(binaryReader);
		ReadInteger(binaryReader, -1);
		byte[] modulus = ReadInteger(binaryReader, -1);
		byte[] exponent = ReadInteger(binaryReader, -1);
		rsaParameters.Modulus = modulus;
		rsaParameters.Exponent = exponent;
		// D is padded to the modulus length and the five CRT values to half of it, rounded up: a
		// 128-byte modulus gives 64, and a 129-byte one gives 65. This restores leading zero bytes
		// that the DER encoding left out.
		int num = rsaParameters.Modulus.Length;
		int num2 = num / 2;
		if (num % 2 > 0)
		{
			num2++;
		}
		rsaParameters.D = ReadInteger(binaryReader, num);
		rsaParameters.P = ReadInteger(binaryReader, num2);
		rsaParameters.Q = ReadInteger(binaryReader, num2);
		rsaParameters.DP = ReadInteger(binaryReader, num2);
		rsaParameters.DQ = ReadInteger(binaryReader, num2);
		rsaParameters.InverseQ = ReadInteger(binaryReader, num2);
	}

	private static void WriteLength(BinaryWriter lengthWriter, int length)
	{
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException(EncodedStringTable.LookupString(-2032575407), EncodedStringTable.LookupString(-2032575324));
		}
		// Lengths below 128 use the one-byte short form.
		if (length < 128)
		{
			lengthWriter.Write((byte)length);
			return;
		}
		// Long form: count the bytes the length needs, write 0x80 plus that count, then write the
		// bytes big-endian. For example, 300 (0x012C) needs two bytes and is written as 82 01 2C.
		int num = length;
		int num2 = 0;
		while (num > 0)
		{
			num >>= 8;
			num2++;
		}
		lengthWriter.Write((byte)(num2 | 0x80));
		for (int num3 = num2 - 1; num3 >= 0; num3--)
		{
			lengthWriter.Write((byte)(length >> 8 * num3));
		}
	}

	private static int ReadLength(BinaryReader lengthReader)
	{
		int num = lengthReader.ReadByte();
		if (((uint)num >> 7) == 0)
		{
			return num;
		}
		// 0x80 marks DER indefinite length and is returned to the caller as -1.
		if (128 == num)
		{
			return -1;
		}
		if (num < 0)
		{
			throw new EndOfStreamException(EncodedStringTable.LookupString(-2032575354));
		}
		if (255 == num)
		{
			throw new IOException(EncodedStringTable.LookupString(-2032575261));
		}
		// The low seven bits give how many length bytes follow, read big-endian; 82 01 2C yields
		// 300.
		int num2 = num & 0x7F;
		int num3 = 0;
		num = 0;
		int num4;
		do
		{
			int num5 = lengthReader.ReadByte();
			if (num5 < 0)
			{
				throw new EndOfStreamException(EncodedStringTable.LookupString(-2032575280));
			}
			// Stops once the accumulated value uses bits above 23, since another 8-bit shift would
			// overflow a 32-bit int.
			if (((uint)num >> 23) != 0)
			{
				throw new IOException(EncodedStringTable.LookupString(-2032575689));
			}
			num = (num << 8) + num5;
			num4 = num3 + 1;
			num3 = num4;
		}
		while (num4 < num2);
		return num;
	}

	private static void WriteInteger(BinaryWriter keyWriter, byte[] value, bool forceUnsigned)
	{
		keyWriter.Write((byte)2);
		int num = 0;
		int num2 = 0;
		// Leading zero bytes are counted so they are not written; an empty or all-zero array
		// becomes 02 01 00.
		while (num2 < value.Length && value[num2] == 0)
		{
			num++;
			num2++;
		}
		if (value.Length - num == 0)
		{
			WriteLength(keyWriter, 1);
			keyWriter.Write((byte)0);
			return;
		}
		// A 0x00 is prepended when the first kept byte has its top bit set, so the value is not
		// read as negative; {00, 80, 01} is written as 02 03 00 80 01.
		if (forceUnsigned && value[num] > 127)
		{
			WriteLength(keyWriter, value.Length - num + 1);
			keyWriter.Write((byte)0);
		}
		else
		{
			WriteLength(keyWriter, value.Length - num);
		}
		for (int i = num; i < value.Length; i++)
		{
			keyWriter.Write(value[i]);
		}
	}

	private static byte[] ReadInteger(BinaryReader keyReader, int alignSize)
	{
		List<byte> list = new List<byte>();
		if (keyReader.ReadByte() != 2)
		{
			throw new Exception(EncodedStringTable.LookupString(-2032575647));
		}
		int num = ReadLength(keyReader);
		// A one-byte INTEGER is kept as is, so a zero value stays a single 0x00 byte.
		if (num == 1)
		{
			list.Add(keyReader.ReadByte());
		}
		else
		{
			int num2 = 0;
			while (num2 < num)
			{
				byte b = keyReader.ReadByte();
				// Drops only a 0x00 in the first position, such as the sign byte WriteInteger
				// adds; 02 03 00 C1 05 yields {C1, 05}.
				if (num2 != 0 || b != 0)
				{
					list.Add(b);
				}
				num2++;
			}
		}
		// Left-pads with zeros up to alignSize; longer values are left unchanged.
		if (alignSize > 0)
		{
			while (list.Count < alignSize)
			{
				list.Insert(0, 0);
			}
		}
		return list.ToArray();
	}

	public static bool KeysEqual(ref RSAParameters rsaParameters, ref RSAParameters keyParameters)
	{
		// Fields are compared in a fixed order, and the first mismatch returns false.
		if (!ByteArrayUtil.BytesEqual(rsaParameters.Modulus, keyParameters.Modulus))
		{
			return false;
		}
		if (!ByteArrayUtil.BytesEqual(rsaParameters.Exponent, keyParameters.Exponent))
		{
			return false;
		}
		if (!ByteArrayUtil.BytesEqual(rsaParameters.D, keyParameters.D))
		{
			return false;
		}
		if (!ByteArrayUtil.BytesEqual(rsaParameters.P, keyParameters.P))
		{
			return false;
		}
		if (!ByteArrayUtil.BytesEqual(rsaParameters.Q, keyParameters.Q))
		{
			return false;
		}
		if (!ByteArrayUtil.BytesEqual(rsaParameters.DP, keyParameters.DP))
		{
			return false;
		}
		if (!ByteArrayUtil.BytesEqual(rsaParameters.DQ, keyParameters.DQ))
		{
			return false;
		}
		if (!ByteArrayUtil.BytesEqual(rsaParameters.InverseQ, keyParameters.InverseQ))
		{
			return false;
		}
		return true;
	}
}

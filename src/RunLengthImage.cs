/*
 * Reads, writes and converts one layer image stored as a header plus a run-length byte stream.
 * ReadContent and WriteContent move six big-endian header words, a 4-byte signature and the
 * encoded bytes; GetDecodedPixels expands those bytes to one byte per pixel with Decode, and
 * SetDecodedPixels takes the size from the format and compresses with Encode. ReadContent and
 * SetDecodedPixels both recompute BitLength from the data, keeping it consistent with the stored
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class RunLengthImage : LayerWriter
{
	public uint HeaderType;

	public uint Header1;

	public uint Header2;

	public uint Width;

	public uint Height;

	public uint BitLength;

	public int Signature = 5244320;

	public RunLengthImage(int xSize, float globalX, float globalY)
		: base(xSize, globalX, globalY, null)
	{
	}

	public override void ReadContent(Stream stream, SliceBase slice)
	{
		// The discarded cast makes any slice that is not a PhotonSFormat throw
		// InvalidCastException.
		_ = (PhotonSFormat)slice;
		BinaryReader binaryReader = new BinaryReader(stream);
		HeaderType = BinaryExtensions.ReadUInt32BigEndian(binaryReader);
		Header1 = BinaryExtensions.ReadUInt32BigEndian(binaryReader);
		Header2 = BinaryExtensions.ReadUInt32BigEndian(binaryReader);
		Width = BinaryExtensions.ReadUInt32BigEndian(binaryReader);
		Height = BinaryExtensions.ReadUInt32BigEndian(binaryReader);
		// The length word counts bits and includes the 4-byte signature, so a value of 80 gives 10
		// bytes, of which 6 are read as data.
		int count = (int)(BinaryExtensions.ReadUInt32BigEndian(binaryReader) / 8u) - 4;
		// The signature uses BinaryReader's little-endian order, unlike the big-endian header
		// words.
		Signature = binaryReader.ReadInt32();
		SetData(binaryReader.ReadBytes(count));
		BitLength = (uint)((GetData().Length + 4) * 8);
	}

	public override void WriteContent(Stream stream, SliceBase slice)
	{
		_ = (PhotonSFormat)slice;
		BinaryWriter binaryWriter = new BinaryWriter(stream);
		BinaryExtensions.WriteUInt32BigEndian(binaryWriter, HeaderType);
		BinaryExtensions.WriteUInt32BigEndian(binaryWriter, Header1);
		BinaryExtensions.WriteUInt32BigEndian(binaryWriter, Header2);
		BinaryExtensions.WriteUInt32BigEndian(binaryWriter, Width);
		BinaryExtensions.WriteUInt32BigEndian(binaryWriter, Height);
		BinaryExtensions.WriteUInt32BigEndian(binaryWriter, BitLength);
		binaryWriter.Write(Signature);
		binaryWriter.Write(GetData());
	}

	public override byte[] GetDecodedPixels(SliceBase slice, byte[] blockedIndices = null)
	{
		_ = (PhotonSFormat)slice;
		int width = (int)Width;
		int height = (int)Height;
		return Decode(GetData(), width, height);
	}

	public override void SetDecodedPixels(byte[] blockedData, SliceBase slice)
	{
		PhotonSFormat format = (PhotonSFormat)slice;
		Height = (uint)format.GetImageSize().Second;
		Width = (uint)format.GetImageSize().First;
		SetData(Encode(blockedData));
		BitLength = (uint)((GetData().Length + 4) * 8);
	}

	private static byte[] Decode(byte[] indices, int x, int y)
	{
		long size = (long)x * y;
		// Negative sizes or a pixel count beyond the largest array throw InvalidDataException.
		if (x < 0 || y < 0 || size > Array.MaxLength)
		{
			throw new InvalidDataException();
		}
		byte[] array = new byte[size];
		int num = 0;
		byte[] array2 = indices;
		foreach (byte p in array2)
		{
			if (num >= array.Length)
			{
				break;
			}
			// Each code byte is stored bit-reversed; after reversing, the low 7 bits plus one give
			// a run of 1 to 128 pixels and the high bit makes them 255, so reversed 0x83 yields
			// four 255 pixels; runs past the end are clipped and leftover bytes ignored.
			byte b = ReverseBits(p);
			int num2 = (b & 0x7F) + 1;
			bool flag = (b & 0x80) == 128;
			int end = Math.Min(num + num2, array.Length);
			for (int k = num; k < end; k++)
			{
				if (flag)
				{
					array[k] = byte.MaxValue;
				}
			}
			num += num2;
		}
		return array;
	}

	private static byte[] Encode(byte[] data)
	{
		List<byte> list = new List<byte>();
		for (int i = 0; i < data.Length; i++)
		{
			byte b = 0;
			// Only an exact 255 becomes a set run; every other value is written as an unset run,
			// though runs still split wherever neighboring values differ.
			if (data[i] == byte.MaxValue)
			{
				b = 128;
			}
			bool flag = true;
			int num = 1;
			// A run stops at the first different value, the last pixel or 128 pixels, the most
			// that 7 bits plus one can hold; [255,255,0] gives codes 0x81 then 0x00 before
			// reversal.
			while (flag && i < data.Length - 1 && num < 128)
			{
				if (data[i] == data[i + 1])
				{
					num++;
					i++;
				}
				else
				{
					flag = false;
				}
			}
			b = (byte)((num - 1 & 0x7F) | b);
			list.Add(ReverseBits(b));
		}
		return list.ToArray();
	}

	private static byte ReverseBits(int inByte)
	{
		int num = 0;
		for (int num2 = 8; num2 > 0; num2--)
		{
			// Moves bit n-1 to bit 8-n, mirroring the byte, so 0x01 becomes 0x80 and 0x83 becomes
			// 0xC1.
			if ((inByte & (1 << num2 - 1)) == 1 << num2 - 1)
			{
				num |= 1 << 8 - num2;
			}
		}
		return (byte)num;
	}
}

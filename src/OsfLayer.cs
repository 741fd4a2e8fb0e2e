using System.IO;

/// <summary>
/// One OSF layer block: the marker bytes 13 and 10 (11 when the layer holds merged contours), a
/// checksum (the exposed pixel count), flags, then the run-length image; the next block's marker
/// pair ends it. The block layout of TerminatedBinaryBlock, the other copy's OSF layer.
/// </summary>
internal sealed class OsfLayer : LayerWriter
{
    public uint Checksum;

    public ushort Flags;

    public byte FirstByte = 13;

    public byte SecondByte = 10;

    public OsfLayer(int index, float height, float thickness, bool lineFeedTerminator)
        : base(index, height, thickness, null)
    {
        SecondByte = lineFeedTerminator ? (byte)10 : (byte)11;
    }

    /// <summary>Reads the block up to the next 13-10 or 13-11 pair (or the end of the file).</summary>
    public override void ReadData(Stream stream, SliceBase slice)
    {
        _ = (OsfFormat)slice;
        BinaryReader reader = new BinaryReader(stream);
        FirstByte = reader.ReadByte();
        SecondByte = reader.ReadByte();
        Checksum = BinaryHelper.ReadUInt32(reader);
        Flags = BinaryHelper.ReadUInt16(reader);
        long start = stream.Position;
        long length = -1;
        byte current = 0;
        while (stream.Position < stream.Length)
        {
            byte previous = current;
            current = reader.ReadByte();
            if (previous == 13 && (current == 10 || current == 11))
            {
                length = stream.Position - start - 2;
                break;
            }
        }

        if (length < 0)
        {
            length = stream.Length - start;
        }

        // The next block starts at the marker pair just found.
        stream.Position = start;
        SetEncodedData(reader.ReadBytes((int)length));
    }

    public override void WriteData(Stream stream, SliceBase slice)
    {
        _ = (OsfFormat)slice;
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(FirstByte);
        writer.Write(SecondByte);
        BinaryHelper.WriteUInt32(writer, Checksum);
        BinaryHelper.WriteUInt16(writer, Flags);
        writer.Write(GetEncodedData());
    }

    public override byte[] Decode(SliceBase slice, byte[] buffer = null)
    {
        OsfFormat format = (OsfFormat)slice;
        return PixelRunCodec.DecodeAlternateRuns(format.ResolutionX, format.ResolutionY, GetEncodedData());
    }

    /// <summary>Encodes the pixels; the checksum is the number of exposed pixels.</summary>
    public override void EncodeLayer(byte[] pixels, SliceBase slice)
    {
        OsfFormat format = (OsfFormat)slice;
        SetEncodedData(PixelRunCodec.EncodeOddFlagRuns(pixels, format.ResolutionX, format.ResolutionY, LayerIndex));
        Flags = 0;
        Checksum = (uint)PixelRunCodec.CountNonZero(pixels);
    }
}

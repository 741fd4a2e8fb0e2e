/*
 * Reads and writes one slice record made of a two-byte marker, a 32-bit checksum, 16-bit flags and
 * run-encoded image bytes. The marker's second byte is 10 or 11, chosen in the constructor.
 * ReadRecord takes image bytes up to the next 13 followed by 10 or 11, or else to the end of the
 * stream. ProcessBytes and EncodePixels convert between the stored runs and pixels using the slice
 * file's image size.
 */
using System;
using System.IO;

internal sealed class TerminatedBinaryBlock : RasterLayer
{
    public uint Checksum;

    public ushort Flags;

    public byte FirstByte = 13;

    public byte SecondByte = 10;

    /// <summary>
    /// With lineFeedTerminator false the second marker byte is 11 instead of 10.
    /// </summary>
    public TerminatedBinaryBlock(int index, float height, float exposureTime, bool lineFeedTerminator) : base(index, height, exposureTime, null)
    {
        if (lineFeedTerminator)
        {
            this.SecondByte = 10;
            return;
        }
        this.SecondByte = 11;
    }

    public override void ReadRecord(Stream stream, ElementContext context)
    {
        _ = (SliceFile)context;
        BinaryReader binaryReader = new BinaryReader(stream);
        this.FirstByte = binaryReader.ReadByte();
        this.SecondByte = binaryReader.ReadByte();
        this.Checksum = BinaryHelper.ReadUInt32(binaryReader);
        this.Flags = BinaryHelper.ReadUInt16(binaryReader);
        long num = binaryReader.BaseStream.Position;
        long num2 = binaryReader.BaseStream.Position;
        long num3 = 0L;
        byte b = 0;
        // Tracks the previous byte to find a 13 followed by 10 or 11. Example: with the data
        // starting at 8 and holding A B 13 10, the position after the 10 is 12, and 12 - 8 - 2
        // gives 2 image bytes.
        while (num2 < stream.Length)
        {
            byte b2 = b;
            b = binaryReader.ReadByte();
            if (b2 == 13 && (b == 10 || b == 11))
            {
                num3 = binaryReader.BaseStream.Position - num - 2L;
                break;
            }
            num2 = stream.Position;
        }
        // With no terminator found, the image runs from the data start to the end of the stream.
        if (num3 == 0L)
        {
            num3 = stream.Length - num;
        }
        // The reader goes back to the data start so the counted bytes can be read in a single
        // call.
        binaryReader.BaseStream.Position = num;
        this.SetImageData(binaryReader.ReadBytes((int)num3));
    }

    public override void Deserialize(Stream stream, ElementContext context)
    {
        _ = (SliceFile)context;
        BinaryWriter binaryWriter = new BinaryWriter(stream);
        binaryWriter.Write(this.FirstByte);
        binaryWriter.Write(this.SecondByte);
        BinaryHelper.WriteUInt32(binaryWriter, this.Checksum);
        BinaryHelper.WriteUInt16(binaryWriter, this.Flags);
        binaryWriter.Write(this.GetImageData());
    }

    public override byte[] ProcessBytes(ElementContext context, byte[] buffer = null)
    {
        SliceFile sliceFile = (SliceFile)context;
        return PixelRunCodec.DecodeAlternateRuns(sliceFile.GetImageSize().Width, sliceFile.GetImageSize().Height, this.GetImageData());
    }

    public override void EncodePixels(byte[] data, ElementContext context)
    {
        SliceFile sliceFile = (SliceFile)context;
        int width = sliceFile.GetImageSize().Width;
        int height = sliceFile.GetImageSize().Height;
        this.SetImageData(PixelRunCodec.EncodeOddFlagRuns(data, width, height, this.SliceIndex));
        this.Flags = 0;
        // The checksum field stores the exposed area of the slice, cast to uint, and the flags are
        // reset to 0.
        this.Checksum = (uint)this.ExposedArea;
    }
}

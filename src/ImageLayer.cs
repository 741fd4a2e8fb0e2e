using System.Collections.Generic;
using System.IO;

/// <summary>
/// One layer of the Photon-style slice file written by ResinPrintFile2: a 36-byte entry in the
/// layer table (Z, exposure time, light-off time, data offset, data length, 16 pad bytes) and the
/// layer image as 1-bit runs, one byte per run: the top bit is the colour (set = lit) and the low
/// seven bits the run length, 1 to 125 pixels, row by row.
/// </summary>
internal sealed class ImageLayer : RasterLayer
{
    private const int EntrySize = 36;
    private const int MaxRun = 125;

    public float ExposureTime;
    public float LightOffTime;
    public int DataOffset;
    public int DataLength;

    public ImageLayer(int index, float z, float thickness, float exposureTime, float lightOffTime)
        : base(index, z, thickness, null)
    {
        ExposureTime = exposureTime;
        LightOffTime = lightOffTime;
    }

    /// <summary>
    /// Reads this layer's table entry (at LayerTableOffset + index × 36) and then its run data.
    /// The stream is left just after the entry, so entries can be read in sequence.
    /// </summary>
    public void ReadLayerFromFileLW(Stream stream, ResinPrintFile2 file)
    {
        long entry = (long)file.LayerTableOffset + (long)LayerIndex * EntrySize;
        if (entry < 0 || entry + EntrySize > stream.Length)
            throw new InvalidDataException();
        stream.Position = entry;
        BinaryReader reader = new BinaryReader(stream);
        ZPosition = reader.ReadSingle();
        ExposureTime = reader.ReadSingle();
        LightOffTime = reader.ReadSingle();
        DataOffset = reader.ReadInt32();
        DataLength = reader.ReadInt32();
        reader.ReadBytes(16);
        long next = stream.Position;

        if (DataOffset < 0 || DataLength < 0 || DataOffset > stream.Length || DataLength > stream.Length - DataOffset)
            throw new InvalidDataException();
        stream.Position = DataOffset;
        SetImageData(reader.ReadBytes(DataLength));
        stream.Position = next;
    }

    public override void ReadRecord(Stream stream, ElementContext context) => ReadLayerFromFileLW(stream, (ResinPrintFile2)context);

    /// <summary>
    /// Writes the run data at the current position and fills in this layer's table entry to
    /// point at it; the stream is left after the data.
    /// </summary>
    public override void Deserialize(Stream stream, ElementContext context)
    {
        ResinPrintFile2 file = (ResinPrintFile2)context;
        byte[] data = GetImageData() ?? new byte[0];
        DataOffset = (int)stream.Position;
        DataLength = data.Length;

        BinaryWriter writer = new BinaryWriter(stream);
        stream.Position = (long)file.LayerTableOffset + (long)LayerIndex * EntrySize;
        writer.Write(ZPosition);
        writer.Write(ExposureTime);
        writer.Write(LightOffTime);
        writer.Write(DataOffset);
        writer.Write(DataLength);
        writer.Write(new byte[16]);

        stream.Position = DataOffset;
        writer.Write(data);
        writer.Flush();
    }

    /// <summary>Decodes the runs into one byte per pixel (0 or 255), row by row.</summary>
    public override byte[] ProcessBytes(ElementContext context, byte[] buffer = null)
    {
        ResinPrintFile2 file = (ResinPrintFile2)context;
        int size = file.ResolutionX * file.ResolutionY;
        if (buffer == null || buffer.Length < size)
            buffer = new byte[size];
        byte[] data = GetImageData() ?? new byte[0];
        int position = 0;
        foreach (byte run in data)
        {
            byte value = (run & 0x80) != 0 ? (byte)255 : (byte)0;
            int length = run & 0x7F;
            for (int i = 0; i < length && position < size; i++)
                buffer[position++] = value;
        }
        return buffer;
    }

    /// <summary>
    /// Encodes one byte per pixel, row by row, into runs; a pixel of 128 or more is lit. Runs
    /// longer than 125 pixels are split.
    /// </summary>
    public override void EncodePixels(byte[] pixels, ElementContext context)
    {
        List<byte> runs = new List<byte>();
        int index = 0;
        while (index < pixels.Length)
        {
            bool lit = pixels[index] >= 128;
            int length = 1;
            while (index + length < pixels.Length && length < MaxRun && (pixels[index + length] >= 128) == lit)
                length++;
            runs.Add((byte)((lit ? 0x80 : 0) | length));
            index += length;
        }
        SetImageData(runs.ToArray());
        DataLength = runs.Count;
    }
}

using System;
using System.IO;

/// <summary>
/// One layer file of a BmpSliceWriter job, kept as the file's bytes: a standard 1-bit BMP
/// (BITMAPINFOHEADER, two-colour palette black and white, rows bottom-up padded to 4 bytes,
/// resolution in pixels per metre); a set bit is an exposed pixel, a clear one in a reversed job.
/// </summary>
internal sealed class BmpLayer : LayerWriter
{
    public BmpLayer(int layerIndex, float zMm, float thicknessMm, string filename)
        : base(layerIndex, zMm, thicknessMm, filename)
    {
    }

    public override string AppendSuffix(string name, PrintJob job)
    {
        return base.AppendSuffix(name, job) + ".bmp";
    }

    public override void ReadData(Stream stream, SliceBase job)
    {
        using MemoryStream memoryStream = new MemoryStream();
        stream.CopyTo(memoryStream);
        SetEncodedData(memoryStream.ToArray());
    }

    public override void WriteData(Stream stream, SliceBase job)
    {
        stream.Write(GetEncodedData(), 0, GetEncodedData().Length);
    }

    public override byte[] Decode(SliceBase job, byte[] pixels = null)
    {
        byte[] file = GetEncodedData();
        int offset = BitConverter.ToInt32(file, 10);
        int width = BitConverter.ToInt32(file, 18);
        int height = BitConverter.ToInt32(file, 22);
        int stride = (width + 31) / 32 * 4;
        bool inverted = ((BmpSliceWriter)job).IsReversedOrder();
        pixels ??= new byte[width * height];
        for (int row = 0; row < height; row++)
        {
            // The last image row comes first in the file.
            int line = offset + (height - 1 - row) * stride;
            for (int x = 0; x < width; x++)
            {
                bool set = (file[line + x / 8] & (128 >> (x % 8))) != 0;
                pixels[row * width + x] = set != inverted ? (byte)255 : (byte)0;
            }
        }
        return pixels;
    }

    public override void EncodeLayer(byte[] pixels, SliceBase job)
    {
        int width = job.GetImageSize().First;
        int height = job.GetImageSize().Second;
        int stride = (width + 31) / 32 * 4;
        bool inverted = ((BmpSliceWriter)job).IsReversedOrder();
        DPointF dpi = job.GetPixelsPerInch();
        using MemoryStream memoryStream = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(memoryStream))
        {
            // File header, info header and the palette: 14 + 40 + 8 bytes before the rows.
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(62 + stride * height);
            writer.Write(0);
            writer.Write(62);
            writer.Write(40);
            writer.Write(width);
            writer.Write(height);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(0);
            writer.Write(stride * height);
            writer.Write((int)Math.Round(dpi.X / 0.0254f));
            writer.Write((int)Math.Round(dpi.Y / 0.0254f));
            writer.Write(2);
            writer.Write(2);
            writer.Write(0);
            writer.Write(0x00FFFFFF);
            byte[] line = new byte[stride];
            for (int row = height - 1; row >= 0; row--)
            {
                Array.Clear(line, 0, stride);
                for (int x = 0; x < width; x++)
                {
                    if ((pixels[row * width + x] >= 127) != inverted)
                    {
                        line[x / 8] |= (byte)(128 >> (x % 8));
                    }
                }
                writer.Write(line);
            }
        }
        SetEncodedData(memoryStream.ToArray());
    }
}

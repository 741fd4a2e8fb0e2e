/*
 * Stores one layer's image as encoded PNG bytes, kept through the base class's SetData and
 * GetData, and converts between those bytes and a flat buffer of one byte per pixel. ReadStream
 * and WriteStream move the stored bytes to and from streams unchanged. SaveValuesInPNG encodes a
 * grayscale buffer as an 8, 24 or 32 bit-per-pixel PNG according to the exporter's bit depth, and
 * DecodePixels reverses this by keeping the first channel of each pixel. ReadImageMetadata parses
 * only the PNG header and updates the exporter's bit depth. DecodePixels and ReadImageMetadata
 * need data set first by ReadStream or SaveValuesInPNG.
 */
using System;
using System.IO;

internal class PngCodec : LayerWriter
{
    public PngCodec(int layerIndex, float zMm, float thicknessMm, string filename) : base(layerIndex, zMm, thicknessMm, filename) { }

    public override string AppendSuffix(string name, PrintJob job)
    {
        return base.AppendSuffix(name, job) + EncodedStringTable.LookupString(-2032513189);
    }

    protected override BaseEncoder CreateImageHeader(SliceBase slice, ItemPool pool)
    {
        SliceImageExporter exporter = (SliceImageExporter)slice;
        // The slice must be a SliceImageExporter, or the cast throws InvalidCastException.
        return new PngImageEncoder(slice.GetImageSize(), slice.GetPixelsPerInch(), exporter.GetBitDepth(), exporter.GetMonoXDir());
    }

    public override void ReadStream(Stream inputStream, SliceBase slice)
    {
        using MemoryStream memoryStream = new MemoryStream();
        // Copies from the stream's current position to its end, so the whole encoded PNG is stored
        // as one array.
        inputStream.CopyTo(memoryStream);
        SetData(memoryStream.ToArray());
    }

    public override void WriteStream(Stream outputStream, SliceBase slice)
    {
        outputStream.Write(GetData(), 0, GetData().Length);
    }

    public override byte[] DecodePixels(SliceBase slice, byte[] buffer = null)
    {
        SliceImageExporter exporter = (SliceImageExporter)slice;
        MemoryStream memoryStream = new MemoryStream(GetData());
        try
        {
            Hjg.Pngcs.PngReader pngReader = new Hjg.Pngcs.PngReader(memoryStream);
            int imageWidth = pngReader.ImgInfo.Cols;
            int imageHeight = pngReader.ImgInfo.Rows;
            if (buffer == null)
            {
                // The buffer is sized from the exporter's image size, not from the PNG header. A
                // caller-supplied buffer must hold every row written below.
                buffer = new byte[exporter.GetImageSize().First * exporter.GetImageSize().Second];
            }
            // One row holds bitDepth/8 bytes per pixel. For example, 24-bit at width 100 gives 300
            // bytes.
            byte[] array = new byte[exporter.GetBitDepth() / 8 * imageWidth];
            int num4;
            for (int i = 0; i < imageHeight; i++)
            {
                pngReader.ReadRowByte(array, i);
                if (exporter.GetBitDepth() == 8)
                {
                    Array.Copy(array, 0, buffer, i * imageWidth, array.Length);
                    continue;
                }
                if (exporter.GetBitDepth() == 24)
                {
                    if (exporter.GetMonoXDir())
                    {
                        // With MonoXDir, each RGB pixel packs three buffer bytes. The row is
                        // copied whole at a stride of First. With First 300 the PNG is 100 pixels
                        // wide, so the 300 row bytes fill buffer row i exactly, mirroring
                        // SaveValuesInPNG.
                        Array.Copy(array, 0, buffer, i * exporter.GetImageSize().First, array.Length);
                        continue;
                    }
                    // Otherwise the writer put the same gray value in all three channels, so only
                    // the first byte of each pixel is kept.
                    num4 = 0;
                    for (int j = 0; j < array.Length; j += 3)
                    {
                        buffer[i * imageWidth + num4] = array[j];
                        num4++;
                    }
                    continue;
                }
                // Any other bit depth leaves that buffer row untouched.
                if (exporter.GetBitDepth() != 32)
                {
                    continue;
                }
                num4 = 0;
                // For 32-bit, the first channel of each pixel is kept and the other three bytes,
                // including alpha, are skipped.
                for (int k = 0; k < array.Length; k += 4)
                {
                    buffer[i * imageWidth + num4] = array[k];
                    num4++;
                }
            }
            pngReader.End();
            return buffer;
        }
        finally
        {
            ((IDisposable)memoryStream).Dispose();
        }
    }

    public override void SaveValuesInPNG(byte[] buffer, SliceBase slice)
    {
        SliceImageExporter d = (SliceImageExporter)slice;
        Hjg.Pngcs.ImageInfo imageInfo;
        int num2;
        int num = d.GetImageSize().First;
        // With MonoXDir, the image is a third as wide so that each RGB pixel carries three
        // consecutive buffer bytes. Integer division drops any remainder.
        if (d.GetMonoXDir())
        {
            num /= 3;
        }
        int imageHeight = d.GetImageSize().Second;
        MemoryStream memoryStream = new MemoryStream();
        try
        {
            // Parameters are columns, rows, bits per channel, alpha, grayscale and indexed. This
            // 8-bit grayscale form is used for every depth other than 24 or 32.
            Hjg.Pngcs.ImageInfo imageInfo2 = new Hjg.Pngcs.ImageInfo(num, imageHeight, 8, false, true, false);
            if (d.GetBitDepth() == 24)
            {
                imageInfo = new Hjg.Pngcs.ImageInfo(num, imageHeight, 8, false, false, false);
            }
            else if (d.GetBitDepth() == 32)
            {
                imageInfo = new Hjg.Pngcs.ImageInfo(num, imageHeight, 8, true, false, false);
            }
            else
            {
                imageInfo = imageInfo2;
            }
            Hjg.Pngcs.PngWriter pngWriter = new Hjg.Pngcs.PngWriter(memoryStream, imageInfo);
            // With 8-bit depth, buffer rows are num bytes apart. With 24-bit MonoXDir, they are
            // read at a stride of First.
            byte[] array = new byte[d.GetBitDepth() / 8 * num];
            for (int i = 0; i < imageHeight; i++)
            {
                if (d.GetBitDepth() == 8)
                {
                    Array.Copy(buffer, i * num, array, 0, array.Length);
                }
                else if (d.GetBitDepth() == 24)
                {
                    if (d.GetMonoXDir())
                    {
                        Array.Copy(buffer, i * d.GetImageSize().First, array, 0, array.Length);
                    }
                    else
                    {
                        byte b = 0;
                        num2 = 0;
                        for (int j = 0; j < num; j++)
                        {
                            // Each gray value is repeated into R, G and B, so decoding can read
                            // back any one channel.
                            b = buffer[i * num + j];
                            array[num2] = b;
                            array[num2 + 1] = b;
                            array[num2 + 2] = b;
                            num2 += 3;
                        }
                    }
                }
                else if (d.GetBitDepth() == 32)
                {
                    byte b2 = 0;
                    num2 = 0;
                    for (int k = 0; k < num; k++)
                    {
                        b2 = buffer[i * num + k];
                        array[num2] = b2;
                        array[num2 + 1] = b2;
                        array[num2 + 2] = b2;
                        // Alpha is fully opaque, so the gray value shows unchanged.
                        array[num2 + 3] = byte.MaxValue;
                        num2 += 4;
                    }
                }
                pngWriter.WriteRowByte(array, i);
            }
            pngWriter.End();
            // The finished PNG replaces any previously stored bytes.
            SetData(memoryStream.ToArray());
        }
        finally
        {
            ((IDisposable)memoryStream).Dispose();
        }
    }

    public override Tuple<MachineSize, IntPair> ReadImageMetadata(SliceBase slice)
    {
        SliceImageExporter d = (SliceImageExporter)slice;
        MemoryStream memoryStream = new MemoryStream(GetData());
        try
        {
            // Only the header is parsed to get the dimensions. Pixel rows are not read.
            Hjg.Pngcs.ImageInfo imageInfo = new Hjg.Pngcs.PngReader(memoryStream).ImgInfo;
            int cols = imageInfo.Cols;
            int rows = imageInfo.Rows;
            IntPair item = new IntPair(cols, rows);
            // The machine size comes from the global scene state, not from the PNG.
            MachineSize item2 = new MachineSize(SceneState.GetMachine().SizeX, SceneState.GetMachine().SizeY);
            // BitspPixel counts all channels, for example 24 for 8-bit RGB. A later DecodePixels
            // call then takes the matching branch.
            d.SetBitDepth(imageInfo.BitspPixel);
            return new Tuple<MachineSize, IntPair>(item2, item);
        }
        finally
        {
            ((IDisposable)memoryStream).Dispose();
        }
    }
}

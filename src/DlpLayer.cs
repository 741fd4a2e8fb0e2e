using System;
using System.IO;
using BitMiracle.LibTiff.Classic;

/// <summary>
/// One TIFF layer file of a TiffSliceWriter job: the layer is kept as the TIFF file's bytes
/// (LZW, one sample per pixel, 1 or 8 bits as the job sets, resolution in pixels per inch),
/// inverted (white background, black exposure) when the job's order is reversed.
/// </summary>
internal sealed class DlpLayer : LayerWriter
{
    public DlpLayer(int layerIndex, float zMm, float thicknessMm, string filename)
        : base(layerIndex, zMm, thicknessMm, filename)
    {
    }

    public override string AppendSuffix(string name, PrintJob job)
    {
        return base.AppendSuffix(name, job) + ResourceStrings.GetString(1582406599);
    }

    protected override BaseEncoder CreateImageHeader(SliceBase job, ItemPool pool)
    {
        TiffSliceWriter tiffJob = (TiffSliceWriter)job;
        return new ScanlineTiffWriter(job.GetImageSize(), job.GetPixelsPerInch(), tiffJob.IsReversedOrder(), tiffJob.GetBitDepth());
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
        using MemoryStream input = new MemoryStream(GetEncodedData());
        using Tiff tiff = Tiff.ClientOpen(ResourceStrings.GetString(1582406648), ResourceStrings.GetString(1582406632), input, new TiffStream());
        int width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
        int height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
        long pixelCount = (long)width * height;
        if (width <= 0 || height <= 0 || pixelCount > int.MaxValue)
        {
            return null;
        }
        if (pixels == null)
        {
            pixels = new byte[pixelCount];
        }
        else if (pixels.Length < pixelCount)
        {
            return null;
        }
        int bitsPerSample = tiff.GetField(TiffTag.BITSPERSAMPLE)[0].ToInt();
        // In an inverted job a clear bit is an exposed pixel.
        bool inverted = job is TiffSliceWriter tiffJob && tiffJob.IsReversedOrder();
        if (tiff.GetField(TiffTag.SAMPLESPERPIXEL)[0].ToShort() != 1)
        {
            return null;
        }
        byte[] scanline = new byte[Math.Max(width, tiff.ScanlineSize())];
        for (int row = 0; row < height; row++)
        {
            tiff.ReadScanline(scanline, row);
            if (bitsPerSample == 1)
            {
                // Eight pixels a byte, leftmost pixel in the high bit.
                for (int x = 0; x < width; x++)
                {
                    bool set = (scanline[x / 8] & (128 >> (x % 8))) != 0;
                    pixels[row * width + x] = set != inverted ? (byte)255 : (byte)0;
                }
            }
            else
            {
                Array.Copy(scanline, 0, pixels, width * row, width);
            }
        }
        return pixels;
    }

    public override void EncodeLayer(byte[] pixels, SliceBase job)
    {
        TiffSliceWriter tiffJob = (TiffSliceWriter)job;
        int bitsPerSample = tiffJob.GetBitDepth();
        bool inverted = tiffJob.IsReversedOrder();
        int width = job.GetImageSize().First;
        int height = job.GetImageSize().Second;
        DPointF dpi = job.GetPixelsPerInch();
        using MemoryStream memoryStream = new MemoryStream();
        using (Tiff tiff = Tiff.ClientOpen(ResourceStrings.GetString(1582508242), ResourceStrings.GetString(1582508227), memoryStream, new TiffStream()))
        {
            tiff.SetField(TiffTag.IMAGEWIDTH, width);
            tiff.SetField(TiffTag.IMAGELENGTH, height);
            tiff.SetField(TiffTag.COMPRESSION, Compression.LZW);
            tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
            tiff.SetField(TiffTag.ROWSPERSTRIP, height);
            tiff.SetField(TiffTag.XRESOLUTION, dpi.X);
            tiff.SetField(TiffTag.YRESOLUTION, dpi.Y);
            tiff.SetField(TiffTag.SUBFILETYPE, 0);
            tiff.SetField(TiffTag.BITSPERSAMPLE, bitsPerSample);
            tiff.SetField(TiffTag.FILLORDER, FillOrder.MSB2LSB);
            tiff.SetField(TiffTag.ORIENTATION, Orientation.TOPLEFT);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
            tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
            tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            byte[] scanline = new byte[tiff.ScanlineSize()];
            for (int row = 0; row < height; row++)
            {
                if (bitsPerSample == 1)
                {
                    byte background = (byte)(inverted ? 255 : 0);
                    for (int j = 0; j < scanline.Length; j++)
                    {
                        scanline[j] = background;
                    }
                    for (int x = 0; x < width; x++)
                    {
                        if (pixels[row * width + x] >= 127)
                        {
                            byte bit = (byte)(128 >> (x % 8));
                            if (inverted)
                            {
                                scanline[x / 8] &= (byte)~bit;
                            }
                            else
                            {
                                scanline[x / 8] |= bit;
                            }
                        }
                    }
                }
                else
                {
                    // Eight-bit rows are the pixels as they are.
                    Array.Copy(pixels, row * width, scanline, 0, scanline.Length);
                }
                if (!tiff.WriteScanline(scanline, row))
                {
                    return;
                }
            }
        }
        SetEncodedData(memoryStream.ToArray());
    }

    public override Tuple<Vector2, IntPair> GetImageSize(SliceBase job)
    {
        using MemoryStream input = new MemoryStream(GetEncodedData());
        using Tiff tiff = Tiff.ClientOpen(ResourceStrings.GetString(1582406648), ResourceStrings.GetString(1582406632), input, new TiffStream());
        int width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
        int height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
        float xResolution = tiff.GetField(TiffTag.XRESOLUTION)[0].ToFloat();
        float yResolution = tiff.GetField(TiffTag.YRESOLUTION)[0].ToFloat();
        // Pixels over pixels per inch, times 25.4, is the plate size in millimetres.
        return Tuple.Create(new Vector2(25.4f * width / xResolution, 25.4f * height / yResolution), new IntPair(width, height));
    }
}

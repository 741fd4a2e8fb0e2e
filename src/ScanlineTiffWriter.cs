/*
 * Builds a single-channel grayscale or bilevel TIFF in memory, one scanline at a time. Callers
 * fill the current row in rowValues through FillRun or FillRunFromBytes. WriteScanline then lets
 * row-by-row layers add to that row, converts it to the scanline format for the bit depth and
 * inversion, and hands it to LibTiff at currentRow. AdvanceToRow writes blank rows for any skipped
 * rows, and Complete pads to Height and disposes the Tiff so the stream holds the finished file,
 * which ToByteArray then returns. The BaseEncoder overrides at the end map onto these methods.
 */
using BitMiracle.LibTiff.Classic;
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class ScanlineTiffWriter : BaseEncoder
{
    private int width;
    private int height;
    private List<ByteWriterBase> layers;
    private int layerValue;
    private byte[] rowValues;
    private byte[] scanlineBuffer;
    private bool inverted;
    private MemoryStream stream;
    private Tiff tiff;
    private int bitsPerSample;
    /// <summary>
    /// In inverted 8-bit output, midValue is written for pixels of exactly 127 and fullValue for
    /// pixels above 127.
    /// </summary>
    private byte midValue = 127;
    private byte fullValue = byte.MaxValue;

    /// <summary>
    /// Index of the next row LibTiff receives; WriteScanline writes and advances this rather than
    /// using its row argument.
    /// </summary>
    private int currentRow;

    public ScanlineTiffWriter(int width, int height, float xResolution, float yResolution, int bitsPerSample)
    {
        this.bitsPerSample = bitsPerSample;
        SetWidth(width);
        SetHeight(height);
        rowValues = new byte[width];
        if (bitsPerSample == 1)
        {
            // Packs one bit per pixel, rounded up to whole bytes, so a width of 10 needs 2 bytes.
            scanlineBuffer = new byte[(width + 7) / 8];
        }
        else
        {
            scanlineBuffer = new byte[width];
        }

        stream = new MemoryStream();
        // Opens LibTiff in client mode over the in-memory stream, so the encoded file never
        // touches disk.
        tiff = Tiff.ClientOpen(EncodedStringTable.LookupString(-2032504591), EncodedStringTable.LookupString(-2032504640), stream, new TiffStream());
        tiff.SetField(TiffTag.IMAGEWIDTH, Width());
        tiff.SetField(TiffTag.IMAGELENGTH, Height());
        tiff.SetField(TiffTag.COMPRESSION, Compression.LZW);
        tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
        // The whole image goes into a single strip.
        tiff.SetField(TiffTag.ROWSPERSTRIP, Height());
        tiff.SetField(TiffTag.XRESOLUTION, xResolution);
        tiff.SetField(TiffTag.YRESOLUTION, yResolution);
        tiff.SetField(TiffTag.SUBFILETYPE, 0);
        tiff.SetField(TiffTag.BITSPERSAMPLE, bitsPerSample);
        tiff.SetField(TiffTag.FILLORDER, FillOrder.MSB2LSB);
        tiff.SetField(TiffTag.ORIENTATION, Orientation.TOPLEFT);
        tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
        tiff.SetField(TiffTag.T6OPTIONS, 0);
        tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
        tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
    }

    /// <summary>
    /// Inverted output replaces the defaults of 127 and 255 with 251 and 254.
    /// </summary>
    public ScanlineTiffWriter(IntPair size, Vector2 resolution, bool inverted, int bitsPerSample) : this(size.SizeX, size.Second,
        resolution.X, resolution.Y, bitsPerSample)
    {
        this.inverted = inverted;
        if (inverted)
        {
            midValue = 251;
            fullValue = 254;
        }
        else
        {
            midValue = 127;
            fullValue = byte.MaxValue;
        }
    }

    private void SetWidth(int value)
    {
        width = value;
    }

    private void SetHeight(int value)
    {
        height = value;
    }

    /// <summary>
    /// Writes cleared rows until currentRow reaches row, and does nothing if row is not ahead. With
    /// currentRow 3 and row 6, rows 3, 4 and 5 are written. Layers still run on each of these rows,
    /// so they need not stay empty.
    /// </summary>
    private void FillBlankRowsUntil(int row)
    {
        if (row > currentRow)
        {
            ResetScanlineBuffer();
            while (currentRow < row)
            {
                Array.Clear(rowValues);
                WriteScanline(currentRow);
            }
        }
    }

    private void ResetScanlineBuffer()
    {
        // Background byte: 0 normally, 255 when inverted, in every byte of the buffer.
        byte b = (byte)(inverted ? 255 : 0);
        for (int i = 0; i < scanlineBuffer.Length; i++)
        {
            scanlineBuffer[i] = b;
        }
    }

    public int Width()
    {
        return width;
    }

    public int Height()
    {
        return height;
    }

    public bool IsReady()
    {
        return true;
    }

    public List<ByteWriterBase> Layers()
    {
        return layers;
    }

    public void SetLayers(List<ByteWriterBase> value)
    {
        layers = value;
    }

    public int LayerValue()
    {
        return layerValue;
    }

    public void SetLayerValue(int value)
    {
        layerValue = value;
    }

    /// <summary>
    /// Clearing before the fill keeps stale pixels out of the padded rows, and clearing after it
    /// gives the new row an empty start.
    /// </summary>
    public void AdvanceToRow(int row)
    {
        Array.Clear(rowValues);
        FillBlankRowsUntil(row);
        Array.Clear(rowValues);
    }

    public void WriteScanline(int row)
    {
        int num = Width();
        ResetScanlineBuffer();
        if (Layers() != null)
        {
            foreach (ByteWriterBase item in Layers())
            {
                if (item.WorksRowByRow)
                {
                    // Layers write into the shared row buffer for the current row, using one more
                    // than the stored layer value.
                    item.WriteBytesRange(rowValues, currentRow, LayerValue() + 1);
                }
            }
        }

        // Bilevel packing puts pixel i in byte i/8 under mask 128 >> (i % 8), most significant bit
        // first to match FILLORDER. Pixel 10 lands in byte 1 with mask 0x20. Any value of 127 or
        // more counts as set.
        if (bitsPerSample == 1)
        {
            if (inverted)
            {
                // The inverted buffer starts as all ones, so set pixels clear their bits instead.
                for (int i = 0; i < num; i++)
                {
                    byte b = rowValues[i];
                    byte b2 = (byte)(128 >> i % 8);
                    if (b >= 127)
                    {
                        scanlineBuffer[i / 8] &= (byte)(~b2);
                    }
                }
            }
            else
            {
                for (int j = 0; j < num; j++)
                {
                    if (rowValues[j] >= 127)
                    {
                        scanlineBuffer[j / 8] |= (byte)(128 >> j % 8);
                    }
                }
            }
        }
        else if (inverted)
        {
            // Maps 0 to 255, 127 to midValue, and anything above 127 to fullValue. Values 1 to 126
            // keep the reset byte of 255.
            for (int k = 0; k < num; k++)
            {
                byte b = rowValues[k];
                switch (b)
                {
                    case 0:
                        scanlineBuffer[k] = byte.MaxValue;
                        break;
                    default:
                        if (b == 127)
                        {
                            scanlineBuffer[k] = midValue;
                        }
                        else if (b > 127)
                        {
                            scanlineBuffer[k] = fullValue;
                        }

                        break;
                }
            }
        }
        else
        {
            // Non-inverted 8-bit rows are copied unchanged.
            Array.Copy(rowValues, scanlineBuffer, rowValues.Length);
        }

        bool flag = tiff.WriteScanline(scanlineBuffer, currentRow);
        // Advancing here is what lets FillBlankRowsUntil's loop end.
        currentRow++;
    }

    public void Complete()
    {
        // Padding to Height before disposing ensures every row exists when LibTiff finishes
        // writing the file into the stream.
        FillBlankRowsUntil(Height());
        tiff.Dispose();
    }

    public byte[] ToByteArray()
    {
        // Call only after Complete; the stream is closed once its bytes are taken.
        byte[] result = stream.ToArray();
        stream.Close();
        return result;
    }

    /// <summary>
    /// Fills the inclusive range startX to endX, so 4 to 6 covers 3 pixels; the do-while assumes at
    /// least one pixel. unusedBits counts nonzero pixels and coverage sums the stored values.
    /// </summary>
    public void FillRun(int startX, int row, int endX, byte value, bool doClusterDithering, ref long unusedBits, ref long coverage)
    {
        int num = endX - startX + 1;
        int num2 = startX;
        byte b = PixelPacker.Pack(value);
        long num3 = 0L;
        if (b > 0)
        {
            num3 = 1L;
        }

        // With cluster dithering, any nonzero value becomes 127 and is written only into empty
        // slots, so existing pixels are never overwritten. Coverage then adds 127 per pixel rather
        // than the packed value.
        if (doClusterDithering)
        {
            if (b > 0)
            {
                b = 127;
            }

            do
            {
                if (rowValues[num2] == 0 && b == 127)
                {
                    rowValues[num2] = b;
                }

                num2++;
                unusedBits += num3;
                coverage += b;
            }
            while (--num != 0);
        }
        else
        {
            do
            {
                rowValues[num2] = b;
                unusedBits += num3;
                coverage += b;
                num2++;
            }
            while (--num != 0);
        }
    }

    /// <summary>
    /// Copies count packed bytes from source starting at sourceOffset into the row from startX;
    /// count must be at least 1.
    /// </summary>
    public void FillRunFromBytes(int startX, int row, int count, byte[] source, int sourceOffset, bool doClusterDithering, ref long unusedBits, ref long coverage)
    {
        int num = startX;
        if (doClusterDithering)
        {
            do
            {
                // Here coverage takes the packed value before it is reduced to 127, unlike
                // FillRun.
                byte b = PixelPacker.Pack(source[sourceOffset]);
                if (b > 0)
                {
                    unusedBits++;
                }

                coverage += b;
                if (b > 0)
                {
                    b = 127;
                }

                if (rowValues[num] == 0 && b == 127)
                {
                    rowValues[num] = b;
                }

                num++;
                sourceOffset++;
            }
            while (--count != 0);
            return;
        }

        do
        {
            byte b = PixelPacker.Pack(source[sourceOffset]);
            rowValues[num] = b;
            if (b > 0)
            {
                unusedBits++;
            }

            coverage += b;
            num++;
            sourceOffset++;
        }
        while (--count != 0);
    }

    public void Render(ItemPool pool, int unusedSuppressor)
    {
    }

    public override void SetRowFilters(List<ByteWriterBase> filters, int layerIndex) { SetLayers(filters); SetLayerValue(layerIndex); }
    public override int GetRowCount() => Height();
    public override void BeginRow(int row) => AdvanceToRow(row);
    public override void EndRow(int row) => WriteScanline(row);
    public override void WriteRepeat(int startX, int row, int endX, byte value, bool gray, ref long runCount, ref long valueSum) => FillRun(startX, row, endX, value, gray, ref runCount, ref valueSum);
    public override void WriteLiteral(int x, int row, int count, byte[] data, int offset, bool gray, ref long runCount, ref long valueSum) => FillRunFromBytes(x, row, count, data, offset, gray, ref runCount, ref valueSum);
    public override bool IsPrecomputed() => IsReady();
    /// <summary>
    /// Finishes the image first, so GetBytes always returns a complete file.
    /// </summary>
    public override byte[] GetBytes() { Complete(); return ToByteArray(); }
    public override void ReturnToPool(ItemPool pool, int key) => Render(pool, key);
}

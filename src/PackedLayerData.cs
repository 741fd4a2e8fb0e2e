/*
 * Stores one layer as vertical runs of equal non-zero pixels, each packed in a six-byte record. On
 * a stream the layer is a big-endian section size, a big-endian record count, the records and a
 * two-byte terminator. EncodeLayer builds the records and count from a pixel array, and Decode
 * rebuilds the array at the format's resolution.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class PackedLayerData : LayerWriter
{
    /// <summary>
    /// Section size is read and written as stored; nothing here derives it from the records.
    /// </summary>
    private uint sectionSize;

    private uint recordCount;

    private byte[] terminator = new byte[2] { 13, 10 };

    public PackedLayerData(int layerIndex, float height, float exposure, uint size)
        : base(layerIndex, height, exposure, null)
    {
        SetSectionSize(size);
    }

    public uint GetSectionSize()
    {
        return sectionSize;
    }

    public void SetSectionSize(uint value)
    {
        sectionSize = value;
    }

    public uint GetRecordCount()
    {
        return recordCount;
    }

    public void SetRecordCount(uint value)
    {
        recordCount = value;
    }

    public byte[] GetTerminator()
    {
        return terminator;
    }

    public void SetTerminator(byte[] value)
    {
        terminator = value;
    }

    public override void ReadData(Stream stream, SliceBase slice)
    {
        _ = (CxdlpFormat)slice;
        BinaryReader binaryReader = new BinaryReader(stream);
        SetSectionSize(BinaryExtensions.ReadUInt32BigEndian(binaryReader));
        SetRecordCount(BinaryExtensions.ReadUInt32BigEndian(binaryReader));
        // Computed in long because a full uint count times 6 overflows int. The check throws
        // before any record is read when the byte count passes int.MaxValue or, on a seekable
        // stream, the bytes remaining.
        long byteCount = (long)GetRecordCount() * 6;
        if (byteCount > int.MaxValue || (stream.CanSeek && byteCount > stream.Length - stream.Position))
        {
            throw new InvalidDataException("Layer record count exceeds the available data.");
        }

        SetEncodedData(binaryReader.ReadBytes((int)byteCount));
        SetTerminator(binaryReader.ReadBytes(2));
    }

    public override void WriteData(Stream stream, SliceBase slice)
    {
        _ = (CxdlpFormat)slice;
        BinaryWriter binaryWriter = new BinaryWriter(stream);
        BinaryExtensions.WriteUInt32BigEndian(binaryWriter, GetSectionSize());
        BinaryExtensions.WriteUInt32BigEndian(binaryWriter, GetRecordCount());
        binaryWriter.Write(GetEncodedData());
        binaryWriter.Write(GetTerminator());
    }

    public override byte[] Decode(SliceBase slice, byte[] buffer = null)
    {
        CxdlpFormat format = (CxdlpFormat)slice;
        byte[] pixels = new byte[format.ResolutionX * format.ResolutionY];
        byte[] record = new byte[5];
        byte value = 0;
        // Steps by six bytes and stops when fewer than six remain, so 11 bytes decode one record
        // and 12 decode two; pixels that no record covers stay 0.
        for (int i = 0; i + 5 < GetEncodedData().Length; i += 6)
        {
            record[0] = GetEncodedData()[i];
            record[1] = GetEncodedData()[i + 1];
            record[2] = GetEncodedData()[i + 2];
            record[3] = GetEncodedData()[i + 3];
            record[4] = GetEncodedData()[i + 4];
            value = GetEncodedData()[i + 5];
            // Each record packs a 13-bit start row, a 13-bit end row and a 14-bit column into five
            // bytes. Rows 10 to 20 in column 5 are the bytes 0, 80, 5, 0, 5, which these shifts
            // unpack back to 10, 20 and 5.
            ushort startRow = (ushort)((record[0] << 8) + record[1] >> 3 & 0x1FFF);
            ushort endRow = (ushort)((record[1] << 16) + (record[2] << 8) + record[3] >> 6 & 0x1FFF);
            ushort column = (ushort)((record[3] << 8) + record[4] & 0x3FFF);
            // Records for columns outside the width are skipped and rows are clipped to the
            // height, so no index leaves the array.
            if (column >= format.ResolutionX)
            {
                continue;
            }

            for (int row = startRow; row <= endRow && row < format.ResolutionY; row++)
            {
                int index = column + row * format.ResolutionX;
                pixels[index] = value;
            }
        }

        return pixels;
    }

    public override void EncodeLayer(byte[] pixels, SliceBase slice)
    {
        CxdlpFormat format = (CxdlpFormat)slice;
        int width = format.ResolutionX;
        int height = format.ResolutionY;
        List<byte> data = new List<byte>();
        uint count = 0u;
        byte[] record = new byte[6];
        for (ushort column = 0; column < width; column++)
        {
            int row = 0;
            int startRow = -1;
            byte value = 0;
            for (; row < height; row++)
            {
                int index = row * width + column;
                byte pixel = pixels[index];
                // A run closes on a zero pixel or a change of value; a column reading 0, 7, 7, 9,
                // 0 yields rows 1 to 2 with value 7 and row 3 with value 9.
                if (value != pixel || pixel == 0)
                {
                    if (startRow >= 0)
                    {
                        AppendRecord(data, record, (ushort)startRow, (ushort)(row - 1), column, value);
                        count++;
                    }

                    startRow = ((pixel != 0) ? row : (-1));
                    value = pixel;
                }
            }

            // Closes a run still open at the column's last row.
            if (startRow >= 0)
            {
                AppendRecord(data, record, (ushort)startRow, (ushort)(row - 1), column, value);
                count++;
            }
        }

        SetEncodedData(data.ToArray());
        SetRecordCount(count);
    }

    private void AppendRecord(List<byte> data, byte[] record, ushort startRow, ushort endRow, ushort column, byte value)
    {
        // Rows above 8191 or columns above 16383 lose their high bits here and decode differently.
        record[0] = (byte)(startRow >> 5);
        record[1] = (byte)((startRow << 3) + (endRow >> 10));
        record[2] = (byte)(endRow >> 2);
        record[3] = (byte)((endRow << 6) + (column >> 8));
        record[4] = (byte)column;
        record[5] = value;
        for (int i = 0; i < record.Length; i++)
        {
            data.Add(record[i]);
        }
    }
}

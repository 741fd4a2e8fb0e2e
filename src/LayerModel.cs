/// <summary>
/// A layer whose image is stored as run-length encoded columns.
/// </summary>
internal sealed class LayerModel : RasterLayer
{
    #region FIELDS

    /// <summary>
    /// The version value of the layer.
    /// </summary>
    private uint _version;

    /// <summary>
    /// The number of encoded run records in the body, not including other elements.
    /// </summary>
    private uint _recordCount;

    /// <summary>
    /// The line-ending bytes written after the body.
    /// </summary>
    private byte[] _lineEnding = new byte[] { 13, 10 };
    #endregion
    #region CONSTRUCTOR

    /// <summary>
    /// Creates a layer without image data.
    /// </summary>
    /// <param name="layerIndex">Passed on to <see cref="RasterLayer"/>.</param>
    /// <param name="positionZ">Passed on to <see cref="RasterLayer"/>.</param>
    /// <param name="exposureTime">Passed on to <see cref="RasterLayer"/>.</param>
    /// <param name="version">The version value of the layer.</param>
    public LayerModel(int layerIndex, float positionZ, float exposureTime, uint version) : base(layerIndex, positionZ, exposureTime, null) => SetVersion(version);
    #endregion
    #region PROPERTIES

    /// <summary>
    /// Gets the version value of the layer.
    /// </summary>
    public uint GetVersion() { return _version; }

    /// <summary>
    /// Sets the version value of the layer.
    /// </summary>
    /// <param name="version">The new version value.</param>
    public void SetVersion(uint version) => _version = version;

    /// <summary>
    /// Gets the number of encoded run records in the body, not including other elements.
    /// </summary>
    public uint GetRecordCount() { return _recordCount; }

    /// <summary>
    /// Sets the number of encoded run records in the body, not including other elements.
    /// </summary>
    /// <param name="count">The new record count.</param>
    public void SetRecordCount(uint count) => _recordCount = count;

    /// <summary>
    /// Gets the line-ending bytes written after the body.
    /// </summary>
    public byte[] GetLineEnding() { return _lineEnding; }

    /// <summary>
    /// Sets the line-ending bytes written after the body.
    /// </summary>
    /// <param name="lineEnding">The new line-ending bytes.</param>
    public void SetLineEnding(byte[] lineEnding) => _lineEnding = lineEnding;
    #endregion
    #region METHODS

    /// <summary>
    /// Reads all data from the given stream, the properties along with the body.
    /// </summary>
    /// <param name="stream">The stream to read from.</param>
    /// <param name="context">Not used by this implementation.</param>
    public override void ReadRecord(System.IO.Stream stream, ElementContext context)
    {
        // The reader is not disposed, so the caller's stream stays open.
        var reader = new System.IO.BinaryReader(stream);
        // The version comes before the record count. Deserialize writes them in the same order,
        // and both methods must keep it.
        SetVersion(BinaryHelper.ReadUInt32(reader));
        SetRecordCount(BinaryHelper.ReadUInt32(reader));
        // Each record is six bytes. Multiplying as long keeps a large uint count from wrapping.
        long bodyLength = (long)GetRecordCount() * 6;
        // On a seekable stream the length is clamped to the bytes left, so a count larger than the
        // file cannot force a huge allocation. Max guards against a position past the end.
        if (stream.CanSeek)
            bodyLength = System.Math.Min(bodyLength, System.Math.Max(0L, stream.Length - stream.Position));
        if (bodyLength > int.MaxValue)
            throw new System.IO.InvalidDataException();
        // ReadBytes returns fewer bytes if the stream ends early, so the body may hold fewer than
        // count times six bytes.
        SetImageData(reader.ReadBytes((int)bodyLength));
        SetLineEnding(reader.ReadBytes(2));
    }

    /// <summary>
    /// Writes all data to the stream, including the properties.
    /// </summary>
    /// <param name="stream">The stream to write to.</param>
    /// <param name="context">Not used by this implementation.</param>
    public override void Deserialize(System.IO.Stream stream, ElementContext context)
    {
        var writer = new System.IO.BinaryWriter(stream);
        BinaryHelper.WriteUInt32(writer, GetVersion());
        BinaryHelper.WriteUInt32(writer, GetRecordCount());
        writer.Write(GetImageData());
        writer.Write(GetLineEnding());
    }

    /// <summary>
    /// Decodes the run records stored in the body into an image.
    /// </summary>
    /// <param name="context">The print file that gives the image size.</param>
    /// <param name="buffer">Not used by this implementation.</param>
    /// <returns>An 8-bit array with one grey value per pixel.</returns>
    public override byte[] ProcessBytes(ElementContext context, byte[] buffer = null)
    {
        ResinPrintFile file = (ResinPrintFile)context;
        // The image is row-major with one byte per pixel, and pixels that no record covers stay 0.
        byte[] image = new byte[file.ResolutionX * file.ResolutionY];
        byte[] record = new byte[5];

        // Parse the layer area data from the layer encoding.
        byte value = 0;
        // A trailing piece shorter than six bytes is ignored.
        for (int i = 0; i + 5 < GetImageData().Length; i += 6)
        {
            record[0] = GetImageData()[i];
            record[1] = GetImageData()[i + 1];
            record[2] = GetImageData()[i + 2];
            record[3] = GetImageData()[i + 3];
            record[4] = GetImageData()[i + 4];
            value = GetImageData()[i + 5];
            // Each record packs a 13-bit start row, a 13-bit end row and a 14-bit column into five
            // bytes, then one grey byte. Example: start 100, end 200, column 300 is stored as 3,
            // 32, 50, 1, 44, and ((3 << 8) + 32) >> 3 gives 100 back.
            ushort startRow = (ushort)((record[0] << 8) + record[1] >> 3 & 0x1FFF);
            // The end row spans bytes 1 to 3. In the example, ((32 << 16) + (50 << 8) + 1) >> 6 is
            // 32968, and masking to 13 bits leaves 200.
            ushort endRow = (ushort)((record[1] << 16) + (record[2] << 8) + record[3] >> 6 & 0x1FFF);
            // The column is the low 14 bits of bytes 3 and 4, so (1 << 8) + 44 gives 300.
            ushort column = (ushort)((record[3] << 8) + record[4] & 0x3FFF);
            // Records outside the image width are dropped instead of written past the array. Rows
            // past the bottom are clipped below, and a start row beyond the last row writes
            // nothing.
            if (column >= file.ResolutionX)
                continue;
            int lastRow = System.Math.Min((int)endRow, file.ResolutionY - 1);
            for (int row = startRow; row <= lastRow; row++)
            {
                int index = column + (row * file.ResolutionX);
                // Where runs overlap, the later record wins.
                image[index] = value;
            }
        }
        return image;
    }

    /// <summary>
    /// Encodes an image into run records and stores them as the body.
    /// </summary>
    /// <param name="pixels">The series of 8-bit grayscale layer data to copy into the binary.</param>
    /// <param name="context">The print file that gives the image size.</param>
    public override void EncodePixels(byte[] pixels, ElementContext context)
    {
        // Read the image size from the print file.
        ResinPrintFile file = (ResinPrintFile)context;
        ushort width = file.ResolutionX;
        ushort height = file.ResolutionY;

        // Runs are encoded per column, from top to bottom.
        System.Collections.Generic.List<byte> encoded = new();
        uint count = 0;
        // One buffer is reused for every record, and WriteRun copies its bytes into the list.
        byte[] record = new byte[6];
        for (ushort column = 0; column < width; column++)
        {
            int row = 0;
            int runStart = -1;
            byte runValue = 0x00;
            row = 0;
            for (; row < height; row++)
            {
                // pixels is read row-major and needs at least width times height entries.
                int index = (row * width) + column;
                byte pixel = pixels[index];

                // Start a new run
                if (runValue != pixel || pixel == 0)
                {
                    // Encode the current run, if any.
                    if (runStart >= 0)
                    {
                        WriteRun(encoded, record, (ushort)runStart, (ushort)(row - 1), column, runValue);
                        count++;
                    }
                    runStart = pixel == 0 ? -1 : row;
                    runValue = pixel;
                }
            }

            // Encode the last run of the column.
            if (runStart >= 0)
            {
                // After the inner loop, row equals height, so this run closes on the bottom row.
                WriteRun(encoded, record, (ushort)runStart, (ushort)(row - 1), column, runValue);
                count++;
            }
        }

        // Save all encoded bytes to the element.
        SetImageData(encoded.ToArray());
        // The count must equal the number of six-byte records in the body, since reading derives
        // the body length from it.
        SetRecordCount(count++);
    }

    /// <summary>
    /// Appends one six-byte run record to the list.
    /// </summary>
    /// <param name="output">The collection to modify.</param>
    /// <param name="buffer">A place in memory to store the record bytes.</param>
    /// <param name="startRow">The first row of the run.</param>
    /// <param name="endRow">The last row of the run.</param>
    /// <param name="column">The column of the run.</param>
    /// <param name="value">The grayscale value of all the pixels in the run.</param>
    private void WriteRun(System.Collections.Generic.List<byte> output, byte[] buffer, ushort startRow, ushort endRow, ushort column, byte value)
    {
        // This packing must stay the exact inverse of the unpacking in ProcessBytes. Rows fit in 0
        // to 8191 and columns in 0 to 16383, and higher bits are lost by the shifts and byte
        // casts.
        buffer[0] = (byte)(startRow >> 5);
        buffer[1] = (byte)((startRow << 3) + (endRow >> 10));
        buffer[2] = (byte)(endRow >> 2);
        buffer[3] = (byte)((endRow << 6) + (column >> 8));
        buffer[4] = (byte)column;
        buffer[5] = value;
        for (int i = 0; i < buffer.Length; i++)
            output.Add(buffer[i]);
    }
    #endregion
}

/// <summary>
/// Keeps a width-by-height byte grid in one row-major array (index = y * width + x) and fills it
/// through the BaseEncoder overrides at the bottom, which forward to FillRange and FillFromBytes.
/// Each byte written is first passed through PixelPacker.Pack. Each write also adds to two
/// caller-owned ref totals: a count of non-zero packed bytes and their sum. The array comes from
/// the ItemPool when one is given, and otherwise is allocated here. DetachFrom drops the array and
/// hands the key back to the pool. The row hooks BeginRow and EndRow lead to empty methods.
/// </summary>
internal sealed class ByteBuffer : BaseEncoder
{
    int width;

    int height;

    System.Collections.Generic.List<ByteWriterBase> entries;

    int layer;

    byte[] buffer;

    ByteBuffer2 pooledBuffer;

    public ByteBuffer(int size, int width, int height, ItemPool pool)
    {
        // Width and height are stored before either branch, so Height() already returns the new
        // value when the unpooled array is sized below.
        SetWidth(width);
        SetHeight(height);
        if (pool != null)
        {
            // With a pool, the array is the pooled item's Data, requested by size rather than by
            // width * height.
            pooledBuffer = pool.Acquire(size);
            buffer = pooledBuffer.Data;
            return;
        }
        buffer = new byte[width * Height()];
    }

    public int Width()
    {
        return width;
    }

    void SetWidth(int value)
    {
        width = value;
    }

    public int Height()
    {
        return height;
    }

    void SetHeight(int value)
    {
        height = value;
    }

    public System.Collections.Generic.List<ByteWriterBase> Entries()
    {
        return entries;
    }

    public void SetEntries(System.Collections.Generic.List<ByteWriterBase> value)
    {
        entries = value;
    }

    public bool IsReadOnly()
    {
        return false;
    }

    public int Layer()
    {
        return layer;
    }

    public void SetLayer(int value)
    {
        layer = value;
    }

    public byte[] Buffer()
    {
        return buffer;
    }

    /// <summary>
    /// Returns the whole backing array, not a row copy; callers write at the returned index.
    /// </summary>
    public byte[] GetSlice(int x, int y, out int index)
    {
        index = ComputeIndex(x, y);
        return buffer;
    }

    public int ComputeIndex(int x, int y)
    {
        // Example: with width 100, (x 5, y 2) maps to 2 * 100 + 5 = 205.
        return y * Width() + x;
    }

    /// <summary>
    /// Fills the inclusive span startX..endX on row y with one packed value; startX 3 and endX 6
    /// give four writes. The do-while writes at least once, so callers pass endX &gt;= startX.
    /// </summary>
    public void FillRange(int startX, int y, int endX, byte value, bool flag, ref long nonZeroCount, ref long sum)
    {
        int index;
        byte packed;
        int remaining = endX - startX + 1;
        index = 0;
        long increment;
        byte[] data = GetSlice(startX, y, out index);
        // The value is packed once, and its non-zero increment (1 or 0) is worked out before the
        // loop, because every cell in the span gets the same byte.
        packed = PixelPacker.Pack(value);
        increment = 0L;
        if (packed > 0)
        {
            increment = 1L;
        }
        int next;
        do
        {
            data[index] = packed;
            nonZeroCount = nonZeroCount + increment;
            sum = sum + packed;
            index++;
            next = remaining - 1;
            remaining = next;
        }
        while (next != 0);
    }

    /// <summary>
    /// Copies count bytes from source starting at sourceOffset, packing each one separately.
    /// Because of the do-while, count must be at least 1.
    /// </summary>
    public void FillFromBytes(int x, int y, int count, byte[] source, int sourceOffset, bool flag, ref long nonZeroCount, ref long sum)
    {
        int index = 0;
        byte[] data = GetSlice(x, y, out index);
        int next;
        do
        {
            byte packed = PixelPacker.Pack(source[sourceOffset]);
            if (packed > 0)
            {
                nonZeroCount = nonZeroCount + 1L;
            }
            data[index] = packed;
            sum = sum + packed;
            index++;
            sourceOffset++;
            next = count - 1;
            count = next;
        }
        while (next != 0);
    }

    /// <summary>
    /// Does nothing; EndRow ends here.
    /// </summary>
    public void Trim(int value)
    {
    }

    public void DetachFrom(ItemPool pool, int key)
    {
        // After this, Buffer() and GetBytes() return null; Release runs only when a pool is
        // passed.
        buffer = null;
        pool?.Release(key);
    }

    public void Reserve(int value)
    {
    }

    public void Compact()
    {
    }

    /// <summary>
    /// Stores the filter list and layer index as given, with no copy of the list.
    /// </summary>
    public override void SetRowFilters(System.Collections.Generic.List<ByteWriterBase> filters, int layerIndex) { SetEntries(filters); SetLayer(layerIndex); }
    public override int GetRowCount() => Height();
    public override void BeginRow(int row) => Reserve(row);
    public override void EndRow(int row) => Trim(row);
    public override void WriteRepeat(int startX, int row, int endX, byte value, bool gray, ref long runCount, ref long valueSum) => FillRange(startX, row, endX, value, gray, ref runCount, ref valueSum);
    public override void WriteLiteral(int x, int row, int count, byte[] data, int offset, bool gray, ref long runCount, ref long valueSum) => FillFromBytes(x, row, count, data, offset, gray, ref runCount, ref valueSum);
    /// <summary>
    /// Always false, through IsReadOnly.
    /// </summary>
    public override bool IsPrecomputed() => IsReadOnly();
    public override byte[] GetBytes() => Buffer();
    public override void ReturnToPool(ItemPool pool, int key) => DetachFrom(pool, key);
}

/// <summary>
/// A layer image being built from rasterised runs: the rasteriser writes runs row by row
/// (BeginRow, WriteRepeat / WriteLiteral, EndRow), then the finished bytes are taken and the
/// buffer goes back to its pool. Byte buffers, PNG and TIFF encoders and segment tables are the
/// kinds of encoder.
/// </summary>
public abstract class BaseEncoder
{
    /// <summary>Number of pixel rows.</summary>
    public abstract int GetRowCount();

    /// <summary>Called before the runs of row are written.</summary>
    public abstract void BeginRow(int row);

    /// <summary>Called after the runs of row were written.</summary>
    public abstract void EndRow(int row);

    /// <summary>
    /// Writes one value from startX to endX (inclusive) of row. runCount and valueSum add up the
    /// written pixels and their values.
    /// </summary>
    public abstract void WriteRepeat(int startX, int row, int endX, byte value, bool gray, ref long runCount, ref long valueSum);

    /// <summary>Writes count values of data from offset on, starting at x of row.</summary>
    public abstract void WriteLiteral(int x, int row, int count, byte[] data, int offset, bool gray, ref long runCount, ref long valueSum);

    /// <summary>True when the bytes are final (already filtered and encoded).</summary>
    public abstract bool IsPrecomputed();

    /// <summary>The image bytes.</summary>
    public abstract byte[] GetBytes();

    /// <summary>Gives the buffer of layer key back to the pool.</summary>
    public abstract void ReturnToPool(ItemPool pool, int key);

    /// <summary>
    /// The row-by-row writers (ByteWriterBase.WorksRowByRow) the encoder applies to each finished row, and
    /// the 0-based layer they are applied for.
    /// </summary>
    public virtual void SetRowFilters(System.Collections.Generic.List<ByteWriterBase> filters, int layerIndex)
    {
    }

    public byte[] Encode() => GetBytes();

    public void Release(ItemPool pool, int key) => ReturnToPool(pool, key);
}

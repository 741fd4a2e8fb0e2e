/// <summary>
/// One span of a scanline row kept by LzEncoder: Code is the first pixel's x, Offset the index of
/// its first coverage byte in the encoder's buffer. A positive Count is a run of Count pixels with
/// a byte each; a negative Count is a run of -Count pixels sharing the byte at Offset. Position
/// and Length are the names the block decoder reads them by.
/// </summary>
internal struct CodeEntry
{
    public int Code;

    public int Count;

    public int Offset;

    public int Position => Code;

    public int Length => Count;
}

using System.Collections.Generic;

/// <summary>
/// The names LayerCache uses for the buffer pool.
/// </summary>
public sealed partial class ChunkHeader
{
    public List<ByteBuffer2> Chunks => Items;

    public ByteBuffer2 GetChunk(int index) => Acquire(index);

    public int IndexOf(int index) => GetItemIndex(index);
}

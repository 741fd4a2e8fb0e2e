using System.Collections.Generic;

public abstract partial class BuildLayer
{
    /// <summary>The layer's outlines.</summary>
    public List<Chunk> GetChunks() => GetItems();
}

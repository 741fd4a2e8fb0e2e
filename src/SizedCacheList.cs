using System.Linq;

internal sealed class SizedCacheList : BuildLayer {
    public SizedCacheList(int index, float z, float thickness, string filename = null) : base(index, z, thickness, filename)
    {
    }

    public override void Dispose() {
    }

    public override long GetEstimatedSize() {
        // Counts 16 bytes per PointList entry across all chunks, so 100 entries give 1600 bytes.
        return GetItems().Sum<Chunk>(a => a.PointList.Count) * 8 * 2;
    }
}

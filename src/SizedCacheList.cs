using System.Linq;

internal sealed class SizedCacheList : BuildLayer {
    public SizedCacheList(int layerNrZeroBased, float zMm, float thicknessMm, string filename = null)
        : base(layerNrZeroBased, zMm, thicknessMm, filename) {
    }

    public override void Dispose() {
    }

    public override long GetEstimatedSize() {
        // Counts 16 bytes per ahpz entry across all chunks, so 100 entries give 1600 bytes.
        return GetItems().Sum<Chunk>(a => a.ahpz.Count) * 8 * 2;
    }
}

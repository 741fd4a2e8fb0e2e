/// <summary>
/// Estimates memory as total points across all chunks times 16. For example, 3 chunks of 10 points
/// gives 480. Dispose does nothing.
/// </summary>
internal sealed class MemorySizeEstimator : BuildLayer
{
	public MemorySizeEstimator(int layerNrZeroBased, float zMm, float thicknessMm, string filename = null)
		: base(layerNrZeroBased, zMm, thicknessMm, filename)
	{
	}

	public override void Dispose()
	{
	}

	public override long GetEstimatedSize()
	{
		return (System.Linq.Enumerable.Sum(GetItems(), (Chunk chunk) => chunk.PointList.Count) * 8 * 2);
	}
}

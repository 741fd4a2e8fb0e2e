/*
 * A build layer that holds no resources and estimates its size only from the point counts of its
 * items.
 */
using FCore;
using System;
using System.Linq;

internal sealed class BufferSizeCalculator : BuildLayer
{
    public BufferSizeCalculator(int layerNrZeroBased, float zMm, float thicknessMm, string filename = null)
        : base(layerNrZeroBased, zMm, thicknessMm, filename)
    {
    }

    public override void Dispose()
    {
    }

    public override long GetEstimatedSize()
    {
        // GetItems comes from BuildLayer; with no items the estimate is zero.
        var list = GetItems();

        // Counts 16 bytes per PointList entry, so 1,000 entries estimate 16,000.
        return list.Sum(x => x.PointList.Count) * 8 * 2;
    }
}

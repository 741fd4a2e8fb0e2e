using System.Collections.Generic;
using System.Linq;

/// <summary>
///     Layer that estimates its memory use from the points of its contours.
/// </summary>
internal sealed class SizeEstimator : Layer
{
    public SizeEstimator(int index, float z, float thickness, string filename = null) : base(index, z, thickness, filename)
    {
    }

    public override void Dispose()
    {
    }

    public override long GetMemorySize()
    {
        List<Contour> contours = GetItems();
        // Counts 16 bytes per point, so 100 points across all contours give 1600.
        return contours.Sum(contour => contour.Points.Count) * 8 * 2;
    }
}

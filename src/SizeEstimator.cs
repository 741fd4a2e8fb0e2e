using System.Collections.Generic;
using System.Linq;

/// <summary>
///     Layer that estimates its memory use from the points of its contours.
/// </summary>
internal sealed class SizeEstimator : Layer
{
    public SizeEstimator(int lnr, float zpos, float tn, string nfile = null)
        : base(lnr, zpos, tn, nfile)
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

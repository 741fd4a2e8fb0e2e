/*
 * Estimates a layer's memory use as sixteen bytes per point, summing the PointList counts of the
 * items GetItems() returns. Dispose releases nothing.
 */
using System.Linq;

internal sealed class EstimatedStream : Layer
{
    public EstimatedStream(int lnr, float zpos, float tn, string nfile = null)
        : base(lnr, zpos, tn, nfile)
    {
    }

    public override void Dispose() { }

    public override long GetMemorySize()
    {
        var lineObjects = this.GetItems();

        int totalIDs = lineObjects.Sum(lo => lo.PointList.Count);

        return totalIDs * 8 * 2;
    }
}

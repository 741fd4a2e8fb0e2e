/*
 * A Layer whose memory estimate is 16 bytes per contour point, and whose Dispose releases nothing.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class MeasuredSizeTracker : Layer {
    public MeasuredSizeTracker(int lnr, float zpos, float tn, string nfile = null) : base(lnr, zpos, tn, nfile) {}

    public override void Dispose() {}
    public override long GetMemorySize()
	{
		List<Contour> source = GetItems();
		return source.Sum((Contour s) => s.Points.Count) * 8 * 2;
	}
}

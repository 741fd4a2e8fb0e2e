/*
 * Holds a start point, an end point and their difference. Overlaps tests whether another range's
 * rectangle intersects this one on both X and Y; edges that only touch do not count.
 */
#pragma warning disable IDE1006
using OpenTK;
using OpenTK.Mathematics;
using SkiaSharp;

internal struct RangeBounds
{
	public DoublePoint Start;

	public DoublePoint End;

	public DoublePoint Length;
	public RangeBounds(DoublePoint Start, DoublePoint End)
	{
		this.Start = Start;
		this.End = End;
		this.Length = End - Start;
	}
	public bool Overlaps(RangeBounds value, int dim)
	{
		if (value.Start.Y >= this.End.Y || value.End.Y <= this.Start.Y)
		{
			return false;
		}
		if (value.End.X <= this.Start.X)
		{
			return false;
		}
		return !(value.Start.X >= this.End.X);
	}
}

/*
 * Pairs two Vector33 points as a segment, with equality over both ends, strict per-axis between
 * tests and a length.
 */
using System;

public struct Span2 : IEquatable<Span2>
{
	public Vector33 Start;

	public Vector33 End;

	public Span2(Vector33 pSelectPStart, Vector33 pSelectPEnd)
	{
		Start = pSelectPStart;
		End = pSelectPEnd;
	}

	public bool Equals(Span2 other)
	{
		if (Start.Equals(other.Start))
		{
			return End.Equals(other.End);
		}
		return false;
	}

	public bool ContainsHorizontal(double value)
	{
		// Works in either endpoint order and excludes the endpoints: with X values 1 and 3, a
		// value of 2 is inside, while 1 and 3 are not.
		return (Start.X > value && End.X < value) || (Start.X < value && End.X > value);
	}

	public bool ContainsVertical(double value)
	{
		return (Start.Y > value && End.Y < value) || (Start.Y < value && End.Y > value);
	}

	public bool ContainsDepth(double value)
	{
		return (Start.Z > value && End.Z < value) || (Start.Z < value && End.Z > value);
	}

	public float Length()
	{
		return (Start - End).Length();
	}
}

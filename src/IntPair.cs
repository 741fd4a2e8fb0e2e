using System;

/// <summary>
/// Holds a pair of integer values
/// </summary>
public partial struct IntPair : IEquatable<IntPair>
{
	public int First;

	public int Second;

	public int SizeX => First;

	/// <summary>
	/// Sets both values to the same number.
	/// </summary>
	public IntPair(int _x)
	{
		First = _x;
		Second = _x;
	}

	public IntPair(int _x, int _y)
	{
		First = _x;
		Second = _y;
	}

	/// <summary>
	/// Get the value (first or second) that is not the given value
	/// </summary>
	/// <param name="val">The value to ignore</param>
	/// <returns>The other value (first or second)</returns>
	public int GetPartner(int val)
	{
		// If both values equal val, val itself is returned; if neither does, First is returned.
		if (this[0] == val)
		{
			return this[1];
		}
		return this[0];
	}

	public bool Equals(IntPair other)
	{
		// Order matters: (1, 2) does not equal (2, 1).
		if (this[0] == other[0])
		{
			return this[1] == other[1];
		}
		return false;
	}

	/// <summary>
	/// Only indices 0 and 1 are valid; any other index throws.
	/// </summary>
	[System.Runtime.CompilerServices.IndexerName("FLocationPointIndexer")]
	public int this[int index]
	{
		get
		{
			switch (index)
			{
			case 0:
				return First;
			case 1:
				return Second;
			default:
				throw new IndexOutOfRangeException(EncodedStringTable.LookupString(-2032477051) + index);
			}
		}
		set
		{
			switch (index)
			{
			case 0:
				First = value;
				break;
			case 1:
				Second = value;
				break;
			default:
				throw new IndexOutOfRangeException(EncodedStringTable.LookupString(-2032476938) + index);
			}
		}
	}
}

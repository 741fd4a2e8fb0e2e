/// <summary>
/// Collects runs of byte values keyed by position and hands them back one run at a time. A caller
/// clears it with SetRange or Reset, feeds single values through AddValue or repeated ones through
/// Translate in rising position order, and then reads back with GetOrigin followed by GetSize
/// calls. Each run holds a start position (X), a signed length (Y) and an index into the values
/// array (Z).
/// </summary>
internal sealed class MatchTableDecoder : IMeshBuffer
{
	private int lastPosition;

	private int bitCount;

	private byte[] values;

	private int valueCount;

	/// <summary>
	/// Slot 0 is never a real run; live runs are 1 to runIndex, so GetLength is the run count.
	/// </summary>
	private Vector3Int[] runs;

	private int runIndex;

	private int readIndex;

	public MatchTableDecoder()
	{
		lastPosition = 2147483632;
		values = new byte[1000];
		runs = new Vector3Int[1000];
	}

	public Vector3Int GetSize()
	{
		readIndex++;
		return runs[readIndex - 1];
	}

	public void SetRange(int start, int end)
	{
		int num = end - start + 3;
		if (num > runs.Length)
		{
			runs = new Vector3Int[num];
			// Both arrays are replaced, not copied, so growing discards anything added before.
			values = new byte[num];
		}
		lastPosition = 2147483632;
		valueCount = 0;
		runIndex = 0;
		// A zero length in slot 0 stops the next AddValue or Translate from extending it, so the
		// first value always opens run 1.
		runs[runIndex].Y = 0;
	}

	public void AddValue(int position, int value)
	{
		// Only the low eight bits of value are kept.
		values[valueCount] = (byte)value;
		if (position == lastPosition + 1 && runs[runIndex].Y > 0)
		{
			runs[runIndex].Y++;
		}
		else
		{
			runIndex++;
			runs[runIndex].Z = valueCount;
			runs[runIndex].X = position;
			runs[runIndex].Y = 1;
		}
		lastPosition = position;
		valueCount++;
	}

	public void Translate(int position, int count, int value)
	{
		// Negative Y marks a run that repeats values[Z]: Translate(7,3,c) then Translate(10,2,c)
		// give one run X=7, Y=-5 with c stored once.
		if (position == lastPosition + 1 && runs[runIndex].Y < 0 && (byte)value == values[runs[runIndex].Z])
		{
			runs[runIndex].Y -= count;
		}
		else
		{
			values[valueCount] = (byte)value;
			runIndex++;
			runs[runIndex].Z = valueCount++;
			runs[runIndex].X = position;
			runs[runIndex].Y = -count;
		}
		lastPosition = position + count - 1;
	}

	public void SetBitCount(int count)
	{
		bitCount = count;
	}

	public void Reset()
	{
		lastPosition = 2147483632;
		valueCount = 0;
		runIndex = 0;
		runs[runIndex].Y = 0;
	}

	public int GetBitCount()
	{
		return bitCount;
	}

	public int GetLength()
	{
		return runIndex;
	}

	public Vector3Int GetOrigin()
	{
		// Reading starts at 1 to skip slot 0; each later GetSize returns the next run.
		readIndex = 1;
		return GetSize();
	}

	public byte[] GetValues()
	{
		return values;
	}

	// IMeshBuffer names for the members above.
	public void Clear() => Reset();
	public void Fill(int index, int value) => AddValue(index, value);
	public byte[]? GetData() => GetValues();
}

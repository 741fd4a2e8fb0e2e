/*
 * Wraps a struct array whose logical Count is kept apart from the backing length, so storage is
 * reused when the buffer shrinks.
 */
using System;

internal sealed class ValueBuffer<T0> where T0 : struct
{
	private static T0 defaultValue;

	private T0[] buffer = Array.Empty<T0>();

	protected int Count;

	public ValueBuffer()
	{
	}

	public ValueBuffer(int capacity, int exdent)
	{
		Resize(capacity, exdent);
	}

	public int BackingLength()
	{
		return buffer.Length;
	}

	public void CopyFrom(ValueBuffer<T0> value)
	{
		Resize(value.Count);
		if (value.Count != 0)
		{
			Array.Copy(value.buffer, buffer, value.Count);
		}
	}

	public void Reserve(int value, int value1)
	{
		// Count is reset and a new array is allocated only when more is needed than the current
		// length; e.g. Resize(5, 3) on an empty buffer allocates 8, then Resize(6) keeps that
		// array.
		Count = 0;
		if (value > BackingLength())
		{
			buffer = null;
			int num = value + value1;
			if (num != 0)
			{
				buffer = new T0[num];
			}
		}
	}

	public int GetCapacity()
	{
		return BackingLength();
	}

	public void Resize(int value)
	{
		Resize(value, 0);
	}

	public void Resize(int value, int value1)
	{
		Reserve(value, value1);
		Count = value;
	}

	public void Clear()
	{
		// Resets the whole backing array to the default value but leaves Count unchanged.
		int num = buffer.Length;
		for (int i = 0; i < num; i++)
		{
			buffer[i] = defaultValue;
		}
	}

	public int GetCount()
	{
		return Count;
	}

	/// <summary>
	/// Indexes the backing array, so positions past Count are readable.
	/// </summary>
	public T0 this[int index] => buffer[index];

	public T0[] Items => buffer;

	public T0[] AsArray()
	{
		return buffer;
	}
}

/*
 * Holds a reusable struct array plus a separate used count. Resize and SetCount replace the array
 * only when the requested count exceeds its length, so capacity never shrinks and the array is
 * often longer than the count.
 */
using System;

internal sealed class ValueBuffer<T> where T : struct
{
	protected int usedCount;
	private static T defaultValue;
	private T[] buffer = Array.Empty<T>();

	public ValueBuffer()
	{
	}

	public ValueBuffer(int count, int extra)
	{
		this.Resize(count, extra);
	}

	public int GetCapacity()
	{
		ValueBuffer<T> self;
		self = this;
		return self.buffer.Length;
	}

	public void CopyFrom(ValueBuffer<T> source)
	{
		this.SetCount(source.usedCount);
		if (source.usedCount != 0)
		{
			Array.Copy(source.buffer, buffer, source.usedCount);
		}
	}

	public void EnsureCapacity(int count, int extra)
	{
		// The count resets first, and a replacement array starts zeroed, so old contents are lost;
		// for example, with length 4, Resize(6, 2) allocates 8 slots and sets the count to 6.
		this.usedCount = 0;
		if (count > GetCapacity())
		{
			buffer = null;
			int size;
			size = count + extra;
			if (size != 0)
			{
				buffer = new T[size];
			}
		}
	}

	public int GetLength()
	{
		return GetCapacity();
	}

	public void SetCount(int count)
	{
		this.Resize(count, 0);
	}

	public void Resize(int count, int extra)
	{
		this.EnsureCapacity(count, extra);
		this.usedCount = count;
	}

	public void FillWithDefault()
	{
		int index;
		int length;
		length = buffer.Length;
		// Covers the whole capacity, not just the used count.
		for (index = 0; index < length; ++index)
		{
			buffer[index] = defaultValue;
			continue;
		}
	}

	public int GetCount()
	{
		return this.usedCount;
	}

	public T this[int index]
	{
		get
		{
			ValueBuffer<T> self;
			self = this;
			return self.buffer[index];
		}
	}

	public T[] Items
	{
		get
		{
			ValueBuffer<T> self;
			self = this;
			return self.buffer;
		}
	}

	public T[] ToArray()
	{
		ValueBuffer<T> self;
		self = this;
		return self.buffer;
	}
}

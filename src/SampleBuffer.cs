/*
 * Holds samples in a flat byte array, either a chunk taken from a ChunkHeader or a freshly
 * allocated array. The array is addressed row by row, with GetLayerCount as the row stride.
 * ReadRegion fills a run with one encoded value, and WriteRegion copies encoded values from a
 * source. Both add to a nonzero count and a running sum that callers pass by reference.
 */
using System.Collections.Generic;

internal sealed class SampleBuffer : ILayerData
{
	private int layerCount;

	private int rowCount;

	private List<ExposureInfo> layers;

	private int height;

	private byte[] data;

	private ByteBuffer2 chunk;

	public SampleBuffer(int index, int layerCount, int rowCount, ChunkHeader header)
	{
		SetLayerCount(layerCount);
		SetRowCount(rowCount);
		if (header != null)
		{
			// The buffer works on the chunk's array directly, and CopyFrom later releases the same
			// slot by index.
			chunk = header.Acquire(index);
			data = chunk.Data;
		}
		else
		{
			// The allocated size is layerCount * rowCount, so 4 by 3 gives 12 bytes.
			data = new byte[layerCount * GetRowCount()];
		}
	}

	public int GetLayerCount()
	{
		return layerCount;
	}

	private void SetLayerCount(int value)
	{
		layerCount = value;
	}

	public int GetRowCount()
	{
		return rowCount;
	}

	private void SetRowCount(int value)
	{
		rowCount = value;
	}

	public List<ExposureInfo> GetLayers()
	{
		return layers;
	}

	public void SetLayers(List<ExposureInfo> value)
	{
		layers = value;
	}

	public bool IsCompressed()
	{
		return false;
	}

	public int GetHeight()
	{
		return height;
	}

	public void SetDepth(int value)
	{
		height = value;
	}

	public byte[] GetData()
	{
		return data;
	}

	public byte[] GetSegment(int x, int y, out int index)
	{
		index = ComputeIndex(x, y);
		return data;
	}

	public int ComputeIndex(int x, int y)
	{
		int row = y;
		// Row-major order: with layerCount 4, x = 1 and y = 2 give 2 * 4 + 1 = 9.
		return row * GetLayerCount() + x;
	}

	public void ReadRegion(int ackH, int ackW, int itemCount, byte val, bool bypass, ref long count, ref long nbTotal)
	{
		int index;
		// itemCount acts as an inclusive end x: ackH 2 and itemCount 5 give 4 writes, at x 2
		// through 5.
		int remaining = itemCount - ackH + 1;
		index = 0;
		byte[] array = GetSegment(ackH, ackW, out index);
		byte b = ByteCodec.Encode(val);
		long increment = 0L;
		// The count rises once per written byte only when the encoded value is nonzero, while
		// nbTotal always rises by the encoded value.
		if (b > 0)
		{
			increment = 1L;
		}
		int next;
		do
		{
			array[index] = b;
			count += increment;
			nbTotal += b;
			index++;
			next = remaining - 1;
			remaining = next;
		}
		while (next != 0);
	}

	public void WriteRegion(int ackH, int ackW, int itemCount, byte[] accumVal, int valIndex, bool bypass, ref long count, ref long nbTotal)
	{
		int index = 0;
		byte[] array = GetSegment(ackH, ackW, out index);
		int next;
		do
		{
			// Each source byte is encoded on its own, so the count tallies nonzero encoded bytes,
			// not nonzero inputs.
			byte b = ByteCodec.Encode(accumVal[valIndex]);
			if (b > 0)
			{
				count++;
			}
			array[index] = b;
			nbTotal += b;
			index++;
			valIndex++;
			next = itemCount - 1;
			itemCount = next;
		}
		while (next != 0);
	}

	public void ResizeHeight(int ackW)
	{
	}

	public void CopyFrom(ChunkHeader cache, int index)
	{
		// Drops the array reference and hands the chunk slot back to the cache, leaving the buffer
		// with no data.
		data = null;
		cache?.Release(index);
	}

	public void ResizeWidth(int ackW)
	{
	}

	public void Flush()
	{
	}

	// ILayerData names for the members above.
	public int GetWidth() => GetRowCount();
	public bool IsLoaded() => IsCompressed();
	public void Complete() => Flush();
}

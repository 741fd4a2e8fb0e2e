sealed partial class PartitionBuilder
{
	public int blockLength;

	public long totalLength;

	private double ratio;

	/// <summary>
	/// These are running totals passed by ref to every region call and never reset here, so they
	/// accumulate across all DecodeBlock calls on one instance.
	/// </summary>
	private long pixelCount;

	private long intensitySum;

	public void Decode(ILayerData layer, IMeshOperations primary, IMeshBuffer primaryBuffer, IMeshOperations secondary, IMeshBuffer secondaryBuffer, int layerIndex)
	{
		// With both streams present, their spans are merged row by row; otherwise only the primary
		// stream is decoded, in its own order.
		if (secondary != null && secondaryBuffer != null)
		{
			bool hasSecondary = secondary.BeginScan();
			bool hasPrimary = primary.BeginScan();
			primaryBuffer.SetRange(primary.GetVertexCount(), primary.GetEdgeCount());
			secondaryBuffer.SetRange(secondary.GetVertexCount(), secondary.GetEdgeCount());
			// Each side holds the row of its next pending span, and -1 means that stream has
			// nothing left.
			int primaryRow = -1;
			int secondaryRow = -1;
			if (hasPrimary)
			{
				if (primary.Accepts(primaryBuffer))
				{
					primaryRow = primaryBuffer.GetSpanRow();
				}
			}
			if (hasSecondary && secondary.Accepts(secondaryBuffer))
			{
				secondaryRow = secondaryBuffer.GetSpanRow();
			}
			// Rows are visited in increasing order, so spans must arrive in ascending row order; a
			// span whose row has already passed never matches again, and that stream stops
			// advancing.
			for (int row = 0; row < layer.GetWidth(); row++)
			{
				if (primaryRow < 0 && secondaryRow < 0)
				{
					break;
				}
				if (primaryRow != row && secondaryRow != row)
				{
					continue;
				}
				layer.ResizeWidth(row);
				// When both streams have a span on the same row, the secondary one is decoded
				// first.
				if (secondaryRow == row && hasSecondary)
				{
					DecodeBlock(secondaryRow, layer, secondaryBuffer, true);
					if (secondary.Accepts(secondaryBuffer))
					{
						secondaryRow = secondaryBuffer.GetSpanRow();
					}
					else
					{
						secondaryRow = -1;
					}
				}
				if (primaryRow == row && hasPrimary)
				{
					DecodeBlock(primaryRow, layer, primaryBuffer, false);
					if (primary.Accepts(primaryBuffer))
					{
						primaryRow = primaryBuffer.GetSpanRow();
					}
					else
					{
						primaryRow = -1;
					}
				}
				layer.ResizeHeight(row);
			}
		}
		else if (primary.BeginScan())
		{
			DecodeAll(primary, layer, primaryBuffer);
		}
	}

	private void DecodeAll(IMeshOperations operations, ILayerData layer, IMeshBuffer buffer)
	{
		buffer.SetRange(operations.GetVertexCount(), operations.GetEdgeCount());
		while (operations.Accepts(buffer))
		{
			int row = buffer.GetSpanRow();
			layer.ResizeWidth(row);
			DecodeBlock(row, layer, buffer, false);
			layer.ResizeHeight(row);
		}
	}

	public void DecodeBlock(int row, ILayerData layer, IMeshBuffer buffer, bool secondary)
	{
		// Decodes GetLength runs, taking the first from GetOrigin and each later one from GetSize;
		// X is the start, Y the run length or count, and Z the data offset.
		int remaining = buffer.GetLength();
		Vector3Int run = buffer.GetOrigin();
		byte[] data = buffer.GetSpanData();
		while (true)
		{
			int start = run.X;
			if (run.Y > 0)
			{
				layer.WriteRegion(start, row, run.Y, data, run.Z, secondary, ref pixelCount, ref intensitySum);
			}
			else
			{
				// A non-positive Y marks a run filled from the single byte data[Z]; for example,
				// X=10 and Y=-3 give end 12.
				int end = start - run.Y - 1;
				layer.ReadRegion(start, row, end, data[run.Z], secondary, ref pixelCount, ref intensitySum);
			}
			remaining--;
			if (remaining == 0)
			{
				break;
			}
			run = buffer.GetSize();
		}
		// Integer scaling of the running sum: an intensitySum of 1020 gives blockLength 4, and
		// 1019 gives 3.
		blockLength = (int)((double)intensitySum / 255.0);
		totalLength = intensitySum;
	}
}

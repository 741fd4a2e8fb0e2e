/// <summary>
/// Renders layered exposure data row by row into an LZW-compressed grayscale TIFF kept in memory.
/// Each row is built in a one-byte-per-pixel buffer, by applied layers through ProcessRows or by
/// ReadRegion and WriteRegion. It is then packed to one bit per pixel or kept at one byte per
/// pixel, and written at the current row counter. ResizeWidth and Finish write any skipped rows,
/// Finish closes the TIFF writer, and ToBytes returns the encoded file; rows go out strictly in
/// sequence because the counter only increases.
/// </summary>
internal sealed class PageDescriptor : ILayerData
{
	private System.Int32 pageWidth;

	private System.Int32 pageHeight;

	private System.Collections.Generic.List<ExposureInfo> layers;

	private System.Int32 layerHeight;

	/// <summary>
	/// Unpacked row with one byte per pixel; the overlap writes treat 0 as an empty pixel and mark
	/// it with 127.
	/// </summary>
	private System.Byte[] lineBuffer;

	/// <summary>
	/// Row in output form: (width+7)/8 bytes for 1-bit output, otherwise one byte per pixel; it is
	/// reset to the background byte before each row.
	/// </summary>
	private System.Byte[] packedLine;

	private System.Boolean inverted;

	private System.IO.MemoryStream outputStream;

	private BitMiracle.LibTiff.Classic.Tiff tiff;

	private System.Int32 bitsPerSample;

	private System.Int32 currentRow;

	/// <summary>
	/// Output bytes for pixels equal to 127 and above 127, read only by the inverted multi-bit
	/// packing; invert mode uses 251 and 254.
	/// </summary>
	private System.Byte overlapValue = 127;

	private System.Byte highValue = 255;

	/// <summary>
	/// Chains to the main constructor, then sets inversion, which is safe because nothing in the
	/// chained constructor reads inverted.
	/// </summary>
	public PageDescriptor(IntPair size, Vector2 resolution, System.Boolean invert, System.Int32 bits)
		: this(size.Width, size.Second, resolution.X, resolution.Y, bits)
	{
		inverted = invert;
		if (invert)
		{
			overlapValue = 251;
			highValue = 254;
			return;
		}
		overlapValue = 127;
		highValue = 255;
	}

	/// <summary>
	/// Allocates the row buffers and opens a TIFF writer over an in-memory stream; for 1-bit output
	/// the packed row rounds up, so width 1001 gives 126 bytes.
	/// </summary>
	public PageDescriptor(System.Int32 width, System.Int32 height, System.Single xResolution, System.Single yResolution, System.Int32 bits)
	{
		bitsPerSample = bits;
		pageWidth = width;
		pageHeight = height;
		lineBuffer = new System.Byte[width];
		if (bits == 1)
		{
			packedLine = new System.Byte[(width + 7) / 8];
		}
		else
		{
			packedLine = new System.Byte[width];
		}
		outputStream = new System.IO.MemoryStream();
		tiff = BitMiracle.LibTiff.Classic.Tiff.ClientOpen(ResourceStrings.GetString(1582508242), ResourceStrings.GetString(1582508227), outputStream, new BitMiracle.LibTiff.Classic.TiffStream());
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH, pageWidth);
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH, pageHeight);
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.COMPRESSION, BitMiracle.LibTiff.Classic.Compression.LZW);
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PHOTOMETRIC, BitMiracle.LibTiff.Classic.Photometric.MINISBLACK);
		// ROWSPERSTRIP equals the page height, so the whole image is one strip.
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.ROWSPERSTRIP, pageHeight);
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.XRESOLUTION, xResolution);
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.YRESOLUTION, yResolution);
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.SUBFILETYPE, 0);
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.BITSPERSAMPLE, bits);
		// MSB2LSB matches the packing below, where pixel 0 of each byte is the 128 bit.
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.FILLORDER, BitMiracle.LibTiff.Classic.FillOrder.MSB2LSB);
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.ORIENTATION, BitMiracle.LibTiff.Classic.Orientation.TOPLEFT);
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.SAMPLESPERPIXEL, 1);
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.T6OPTIONS, 0);
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.RESOLUTIONUNIT, BitMiracle.LibTiff.Classic.ResUnit.INCH);
		tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PLANARCONFIG, BitMiracle.LibTiff.Classic.PlanarConfig.CONTIG);
	}

	/// <summary>
	/// Returns the page width that sizes the row buffers.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public System.Int32 GetLayerCount()
	{
		return pageWidth;
	}

	private void SetWidth(System.Int32 value)
	{
		pageWidth = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Int32 GetRowCount()
	{
		return pageHeight;
	}

	private void SetHeight(System.Int32 value)
	{
		pageHeight = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Boolean IsAvailable()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.List<ExposureInfo> GetLayers()
	{
		return layers;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLayers(System.Collections.Generic.List<ExposureInfo> value)
	{
		layers = value;
	}

	/// <summary>
	/// Returns the value stored by SetDepth; ResizeHeight passes it plus one to every applied
	/// layer.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public System.Int32 GetHeight()
	{
		return layerHeight;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDepth(System.Int32 value)
	{
		layerHeight = value;
	}

	/// <summary>
	/// Writes rows from currentRow up to, but not including, row; each starts from a cleared
	/// lineBuffer, though applied layers still draw into it. The buffer is cleared again afterwards
	/// so earlier region writes cannot reach the next row. Nothing is written if row is not above
	/// currentRow.
	/// </summary>
	public void ResizeWidth(System.Int32 row)
	{
		System.Array.Clear(lineBuffer);
		PadRows(row);
		System.Array.Clear(lineBuffer);
	}

	/// <summary>
	/// Emits one scanline at currentRow: it resets packedLine, lets each applied layer render into
	/// lineBuffer, packs the result, writes it and advances the counter. lineBuffer is left as it
	/// is, so its contents carry into the next row unless cleared, as PadRows and ResizeWidth do.
	/// </summary>
	public void ResizeHeight(System.Int32 row)
	{
		System.Int32 width = GetLayerCount();
		ResetPackedLine();
		// A null layer list is allowed; the row then holds only what lineBuffer already contains.
		if (GetLayers() != null)
		{
			foreach (ExposureInfo item in GetLayers())
			{
				if (!item.IsApplied)
				{
					continue;
				}
				item.ProcessRows(lineBuffer, currentRow, GetHeight() + 1);
			}
		}
		if (bitsPerSample == 1)
		{
			int i;
			if (inverted) {
				for (i = 0; i < width; i++)
				{
					System.Byte r_last_byte = lineBuffer[i];
					// Example: pixel 10 falls in byte 1 with mask 128 >> 2 = 32.
					System.Byte r_bit_mask = (System.Byte)((byte)128 >> i % 8);
					// The inverted line starts as all ones, and pixels of 127 and above are cleared,
					// so overlap value 127 is lit here as in the non-inverted path.
					if (r_last_byte >= 127)
					{
						packedLine[i / 8] = (System.Byte)((System.Byte)(packedLine[i / 8] & ~r_bit_mask) & 0xFF);
					}
				}
			} else {
				// Non-inverted 1-bit: packedLine starts at all zeros, and each pixel of 127 or
				// more sets its bit, so values 1 to 126 stay 0.
				for (i = 0; i < width; i++)
				{
					if (lineBuffer[i] >= 127)
					{
						packedLine[i / 8] |= (System.Byte)((byte)128 >> i % 8);
					}
				}
			}
		}
		else if (inverted)
		{
			System.Byte arg_Byte;
			// Inverted multi-bit mapping: 0 becomes 255, 127 becomes overlapValue and anything
			// above 127 becomes highValue; values 1 to 126 keep the reset byte 255.
			for (int i = 0; i < width; i++)
			{
				arg_Byte = lineBuffer[i];
				if (arg_Byte == 0)
				{
					packedLine[i] = byte.MaxValue;
				}
				else if (arg_Byte == 127)
				{
					packedLine[i] = overlapValue;
				}
				else if (arg_Byte > 127)
				{
					packedLine[i] = highValue;
				}
			}
		}
		else
		{
			// Non-inverted multi-bit rows are written as the raw pixel bytes.
			System.Array.Copy(lineBuffer, packedLine, lineBuffer.Length);
		}
		System.Boolean r_write_scanline = tiff.WriteScanline(packedLine, currentRow);
		currentRow++;
	}

	/// <summary>
	/// Writes the remaining rows up to the page height, then disposes the writer to complete the
	/// TIFF data in outputStream; ToBytes belongs after this.
	/// </summary>
	public void Finish()
	{
		PadRows(pageHeight);
		tiff.Dispose();
	}

	/// <summary>
	/// Calls ResizeHeight until currentRow reaches row, clearing lineBuffer before each call; with
	/// row 5 and currentRow 2, rows 2, 3 and 4 are written.
	/// </summary>
	private void PadRows(System.Int32 row)
	{
		if (row > currentRow)
		{
			ResetPackedLine();
			while (currentRow < row)
			{
				System.Array.Clear(lineBuffer);
				ResizeHeight(currentRow);
			}
		}
	}

	/// <summary>
	/// The background byte is 255 when inverted and 0 otherwise; for 1-bit rows, 255 means every
	/// bit is set.
	/// </summary>
	private void ResetPackedLine()
	{
		System.Byte b = (System.Byte)(inverted ? byte.MaxValue : 0);
		for (System.Int32 i = 0; i < packedLine.Length; i++)
		{
			packedLine[i] = b;
		}
	}

	/// <summary>
	/// Copies the encoded bytes out, then closes the stream.
	/// </summary>
	public System.Byte[] ToBytes()
	{
		System.Byte[] result = outputStream.ToArray();
		outputStream.Close();
		return result;
	}

	/// <summary>
	/// Fills pixels start to end inclusive with one value mapped by ByteCodec.ApplyMode; start 10
	/// and end 12 cover 3 pixels. end must not be below start, because the do-while always writes
	/// at least once. pixelCount grows by one per pixel when the mapped value is nonzero, and
	/// pixelSum grows by that value.
	/// </summary>
	public void ReadRegion(System.Int32 start, System.Int32 row, System.Int32 end, System.Byte value, System.Boolean overlap, ref System.Int64 pixelCount, ref System.Int64 pixelSum)
	{
		System.Int32 count = end - start + 1;
		System.Int32 num = start;
		System.Byte b = ByteCodec.ApplyMode(value);
		System.Int64 num2 = 0L;
		if (b > 0)
		{
			num2 = 1L;
		}
		// Overlap mode turns a nonzero value into 127 and writes it only into empty pixels,
		// keeping existing content; pixelSum then adds 127 per pixel.
		if (overlap)
		{
			if (b > 0)
			{
				b = 127;
			}
			do
			{
				if (lineBuffer[num] == 0 && b == 127)
				{
					lineBuffer[num] = b;
				}
				num++;
				pixelCount += num2;
				pixelSum += b;
			}
			while (--count != 0);
		}
		else
		{
			do
			{
				lineBuffer[num] = b;
				pixelCount += num2;
				pixelSum += b;
				num++;
			}
			while (--count != 0);
		}
	}

	/// <summary>
	/// Copies count source bytes starting at offset into the row from start, mapping each through
	/// ByteCodec.ApplyMode; count must be at least 1.
	/// </summary>
	public void WriteRegion(System.Int32 start, System.Int32 row, System.Int32 count, System.Byte[] source, System.Int32 offset, System.Boolean overlap, ref System.Int64 pixelCount, ref System.Int64 pixelSum)
	{
		System.Int32 index = start;
		// Unlike ReadRegion, pixelSum here adds the mapped value before it is reduced to 127, and
		// only empty pixels take the 127 mark.
		if (overlap)
		{
			do
			{
				System.Byte b = ByteCodec.ApplyMode(source[offset]);
				if (b > 0)
				{
					pixelCount++;
				}
				pixelSum += b;
				if (b > 0)
				{
					b = 127;
				}
				if (lineBuffer[index] == 0 && b == 127)
				{
					lineBuffer[index] = b;
				}
				index++;
				offset++;
			}
			while (--count != 0);
		}
		else
		{
			do
			{
				System.Byte b = ByteCodec.ApplyMode(source[offset]);
				lineBuffer[index] = b;
				if (b > 0)
				{
					pixelCount++;
				}
				pixelSum += b;
				index++;
				offset++;
			}
			while (--count != 0);
		}
	}

	private void ReleaseBuffers()
	{
		if (packedLine != null)
		{
			packedLine = null;
		}
		if (lineBuffer != null)
		{
			lineBuffer = null;
		}
	}

	public void CopyFrom(ChunkHeader header, System.Int32 index)
	{
	}

	// ILayerData names for the members above.
	public System.Int32 GetWidth() => GetRowCount();
	public System.Boolean IsLoaded() => IsAvailable();
	public System.Byte[] GetData() => ToBytes();
	public void Complete() => Finish();
}

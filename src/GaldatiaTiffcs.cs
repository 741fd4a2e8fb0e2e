/*
 * Holds three classes. TiffCodec keeps an encoded TIFF as its image data: Serialize and
 * Deserialize move those bytes in and out unchanged. ProcessBytes decodes them into one byte per
 * pixel, LoadBytes encodes pixel bytes back into an LZW TIFF, and GetPositionAndSize reads the
 * physical size back. PathRenderer collects polygon outlines as fixed-point cells in a PathBuffer
 * through its DrawTarget; BeginScan must run before Accepts, which then emits one row of coverage
 * per call until it returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BitMiracle.LibTiff.Classic;

internal sealed partial class TiffCodec : RasterLayer
{
	public TiffCodec(int index, float height, float thickness, string name = null) : base(index, height, thickness, name)
	{
	}

	public override string ReplaceTokens(string text, DataOptions options)
	{
		// The base result comes first, with a resource string appended after it.
		return base.ReplaceTokens(text, options) + ResourceStrings.GetString(1582406599);
	}

	protected override ILayerData CreateOutput(ElementContext context, ChunkHeader header)
	{
		// The context is cast through object, so a context that is not an ImageInfo2 throws here.
		ImageInfo2 info = (ImageInfo2)(object)context;
		return new PageDescriptor(context.GetResolution(), context.GetDpi(), info.IsReversed(), info.GetBitDepth());
	}

	public override void Serialize(Stream stream, ElementContext context)
	{
		using MemoryStream memoryStream = new MemoryStream();
		// The whole input stream is read and replaces any image data held before.
		stream.CopyTo(memoryStream);
		SetImageData(memoryStream.ToArray());
	}

	public override void Deserialize(Stream stream, ElementContext context)
	{
		stream.Write(GetImageData(), 0, GetImageData().Length);
	}

	public override byte[] ProcessBytes(ElementContext context, byte[] pixels = null)
	{
		_ = (ImageInfo2)(object)context;
		using MemoryStream input = new MemoryStream(GetImageData());
		using Tiff tiff = Tiff.ClientOpen(ResourceStrings.GetString(1582406648), ResourceStrings.GetString(1582406632), input, new TiffStream());
		int width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
		int height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
		long pixelCount = (long)width * height;
		// Rejects empty images and pixel totals too large for one array; for example, 3000 by 2000
		// gives 6,000,000, which passes.
		if (width <= 0 || height <= 0 || pixelCount > Array.MaxLength)
		{
			return null;
		}
		// A caller-supplied buffer is filled in place and must hold at least width times height
		// bytes.
		if (pixels == null)
		{
			pixels = new byte[pixelCount];
		}
		else if (pixels.Length < pixelCount)
		{
			return null;
		}
		int bitsPerSample = tiff.GetField(TiffTag.BITSPERSAMPLE)[0].ToInt();
		// Only single-sample images are decoded; any other layout yields null.
		if (tiff.GetField(TiffTag.SAMPLESPERPIXEL)[0].ToShort() != 1)
		{
			return null;
		}
		tiff.GetField(TiffTag.PHOTOMETRIC)[0].ToInt();
		int scanlineSize = tiff.ScanlineSize();
		// The buffer is at least width bytes, so the whole-row copy below stays inside it even
		// when the packed scanline is shorter.
		byte[] scanline = new byte[Math.Max(width, scanlineSize)];
		for (int i = 0; i < height; i++)
		{
			// Rows with more than one bit per sample are copied into pixels; for one-bit
			// images each packed bit is expanded to one byte.
			tiff.ReadScanline(scanline, i);
			if (bitsPerSample != 1)
			{
				Array.Copy(scanline, 0, pixels, width * i, width);
			}
			else
			{
				for (int j = 0; j < width; j++)
				{
					// Pixel 10 of a row reads byte 1 with mask 128 >> 2, which is 32; a set bit
					// becomes 255, a clear bit 0.
					pixels[width * i + j] = (byte)((scanline[j / 8] & (128 >> j % 8)) != 0 ? 255 : 0);
				}
			}
		}
		return pixels;
	}

	public override void LoadBytes(byte[] pixels, ElementContext context)
	{
		ImageInfo2 info = (ImageInfo2)(object)context;
		int bitsPerSample = info.GetBitDepth();
		using MemoryStream memoryStream = new MemoryStream();
		// The TIFF is written into memoryStream, and only the finished bytes are stored once the
		// writer has been disposed.
		using (Tiff tiff = Tiff.ClientOpen(ResourceStrings.GetString(1582508242), ResourceStrings.GetString(1582508227), memoryStream, new TiffStream()))
		{
			int width = context.GetResolution().First;
			int height = context.GetResolution().Second;
			tiff.SetField(TiffTag.IMAGEWIDTH, new object[1] { width });
			tiff.SetField(TiffTag.IMAGELENGTH, new object[1] { height });
			tiff.SetField(TiffTag.COMPRESSION, new object[1] { Compression.LZW });
			tiff.SetField(TiffTag.PHOTOMETRIC, new object[1] { Photometric.MINISBLACK });
			// The whole image goes into a single strip.
			tiff.SetField(TiffTag.ROWSPERSTRIP, new object[1] { height });
			tiff.SetField(TiffTag.XRESOLUTION, new object[1] { context.GetDpi().X });
			tiff.SetField(TiffTag.YRESOLUTION, new object[1] { context.GetDpi().Y });
			tiff.SetField(TiffTag.SUBFILETYPE, new object[1] { 0 });
			tiff.SetField(TiffTag.BITSPERSAMPLE, new object[1] { info.GetBitDepth() });
			tiff.SetField(TiffTag.FILLORDER, new object[1] { FillOrder.MSB2LSB });
			tiff.SetField(TiffTag.ORIENTATION, new object[1] { Orientation.TOPLEFT });
			tiff.SetField(TiffTag.SAMPLESPERPIXEL, new object[1] { 1 });
			tiff.SetField(TiffTag.T6OPTIONS, new object[1] { 0 });
			tiff.SetField(TiffTag.RESOLUTIONUNIT, new object[1] { ResUnit.INCH });
			tiff.SetField(TiffTag.PLANARCONFIG, new object[1] { PlanarConfig.CONTIG });
			byte[] scanline = new byte[tiff.ScanlineSize()];
			for (int i = 0; i < height; i++)
			{
				// Each row starts from the background value: all bits set when reversed, all clear
				// otherwise.
				byte value = (byte)(info.IsReversed() ? 255 : 0);
				for (int j = 0; j < scanline.Length; j++)
				{
					scanline[j] = value;
				}
				if (bitsPerSample == 1)
				{
					if (info.IsReversed())
					{
						for (int k = 0; k < width; k++)
						{
							byte pixel = pixels[i * width + k];
							byte bit = (byte)(128 >> k % 8);
							// In reversed mode, pixels above 127 clear their bit. In normal mode,
							// pixels of 127 or more set it, so a value of exactly 127 is dark in
							// both modes.
							if (pixel > 127)
							{
								scanline[k / 8] &= (byte)(~bit);
							}
						}
					}
					else
					{
						for (int l = 0; l < width; l++)
						{
							if (pixels[i * width + l] >= 127)
							{
								scanline[l / 8] |= (byte)(128 >> l % 8);
							}
						}
					}
				}
				else
				{
					// For depths other than one bit, the packed row length sets how many source
					// bytes are copied.
					Array.Copy(pixels, i * width, scanline, 0, scanline.Length);
				}
				if (!tiff.WriteScanline(scanline, i))
				{
					// If a row fails to write, the method returns without replacing the stored
					// image data.
					return;
				}
			}
		}
		SetImageData(memoryStream.ToArray());
	}

	public override Tuple<Vector2, IntPair> GetPositionAndSize(ElementContext context)
	{
		using MemoryStream input = new MemoryStream(GetImageData());
		using Tiff tiff = Tiff.ClientOpen(ResourceStrings.GetString(1582406648), ResourceStrings.GetString(1582406632), input, new TiffStream());
		int width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
		int height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
		float xResolution = tiff.GetField(TiffTag.XRESOLUTION)[0].ToInt();
		float yResolution = tiff.GetField(TiffTag.YRESOLUTION)[0].ToInt();
		IntPair size = new IntPair(width, height);
		// Pixels divided by dots per inch give inches, and 25.4 turns those into millimetres; for
		// example, 600 pixels at 300 dpi gives 50.8.
		return Tuple.Create(25.4f * new Vector2((float)size.First / xResolution, (float)size.Second / yResolution), size);
	}
}
internal sealed class CodecOptionsRegistrar : CanvasBase
{
	protected override void ApplyTheme()
	{
		// Draws the number 1 in the theme's accent fill color.
		DrawNumber(1, ThemeConfig.GetAccentFillColor());
	}
}
internal sealed partial class PathRenderer : IMeshOperations
{
	private PathBuffer buffer;

	private DrawTarget target;

	private FillRule fillRule;

	private bool autoClose;

	private int startX;

	private int startY;

	private DrawState state;

	private int currentRow;

	/// <summary>
	/// The fill rule starts as NonZero, and autoClose is on, so every new subpath first closes the
	/// previous one.
	/// </summary>
	public PathRenderer(DrawTarget target, ColorType colorType = ColorType.Gray8) : base(nameof(PathRenderer), 1)
	{
		ByteCodec.Configure(colorType);
		// The cell rasterizer of the buffer reads its levels from PixelPacker: the same mode.
		PixelPacker.SetMode((AntiAliasSamples)colorType);
		buffer = new PathBuffer();
		this.target = target;
		fillRule = FillRule.NonZero;
		autoClose = true;
		startX = 0;
		startY = 0;
		state = DrawState.Initial;
	}

	public void Optimize()
	{
		// Discards every collected cell and forgets any open subpath.
		buffer.Reset();
		state = DrawState.Initial;
	}

	public void AddRectangle(double x1, double y1, double x2, double y2)
	{
		Optimize();
		// Clears collected cells, then sets the target's clip box in fixed-point units.
		target.ClipBox(target.ToFixed(x1), target.ToFixed(y1), target.ToFixed(x2), target.ToFixed(y2));
	}

	public void MoveTo(double x, double y)
	{
		// A sorted buffer means a scan has already run, so the old cells are dropped before a new
		// path begins.
		if (buffer.IsSorted())
		{
			Optimize();
		}
		if (autoClose)
		{
			FlushPending();
		}
		DrawTarget drawTarget = target;
		startX = target.ToFixed(x);
		startY = target.ToFixed(y);
		drawTarget.MoveTo(startX, startY);
		state = DrawState.Started;
	}

	public void LineTo(double x, double y)
	{
		target.LineTo(buffer, target.ToFixed(x), target.ToFixed(y));
		state = DrawState.Drawing;
	}

	public void FlushPending()
	{
		if (state == DrawState.Drawing)
		{
			// An open subpath is closed with a line back to its MoveTo point; states other than
			// Drawing are left alone.
			target.LineTo(buffer, startX, startY);
			state = DrawState.Closed;
		}
	}

	public void AddSegments(List<Point2D> points, Vector2 area, IntPair pixelSize)
	{
		// Outlines with fewer than three points are ignored.
		if (points.Count < 3)
		{
			return;
		}
		double x = 0.0;
		double y = 0.0;
		// Area coordinates are centred and y is flipped. For example, with an area 100 wide and
		// 1000 pixels, scaleX is 10, and point x = -50 maps to (-50 + 50) * 10 = 0.
		double halfWidth = (double)area.X * 0.5;
		double halfHeight = (double)area.Y * 0.5;
		double scaleX = (double)pixelSize.First / (double)area.X;
		double scaleY = (double)pixelSize.Second / (double)area.Y;
		if (buffer.IsSorted())
		{
			Optimize();
		}
		x = ((double)points[0].X + halfWidth) * scaleX;
		y = ((double)points[0].Y * -1.0 + halfHeight) * scaleY;
		MoveTo(x, y);
		// After the first point, the rest are visited from last to second, so the winding is the
		// reverse of the list order.
		for (int i = points.Count - 1; i > 0; i--)
		{
			x = ((double)points[i].X + halfWidth) * scaleX;
			y = ((double)points[i].Y * -1.0 + halfHeight) * scaleY;
			LineTo(x, y);
		}
		FlushPending();
	}

	/// <summary>
	/// This method and the three below it return the buffer's cell bounds: minimum X, minimum Y,
	/// maximum X and maximum Y.
	/// </summary>
	public int GetVertexCount()
	{
		return buffer.GetMinX();
	}

	public int GetFaceCount()
	{
		return buffer.GetMinY();
	}

	public int GetEdgeCount()
	{
		return buffer.GetMaxX();
	}

	public int GetShellCount()
	{
		return buffer.GetMaxY();
	}

	public bool BeginScan()
	{
		if (autoClose)
		{
			FlushPending();
		}
		// Cells are sorted by row so Accepts can walk rows in order; false means nothing was
		// drawn.
		buffer.Sort();
		if (buffer.GetCellCount() == 0)
		{
			return false;
		}
		currentRow = buffer.GetMinY();
		return true;
	}

	public bool Accepts(IMeshBuffer meshBuffer)
	{
		while (true)
		{
			if (currentRow > buffer.GetMaxY())
			{
				return false;
			}
			meshBuffer.Clear();
			int count = buffer.GetRowCellCount(currentRow);
			buffer.GetRowCells(currentRow, out RunEntry[] cells, out int index);
			int cover = 0;
			while (count != 0)
			{
				RunEntry cell = cells[index];
				int x = cell.X;
				int area = cell.Area;
				cover += cell.Cover;
				// Cells sharing one X are merged, adding up their area and cover.
				while (--count != 0)
				{
					index++;
					cell = cells[index];
					if (cell.X != x)
					{
						break;
					}
					area += cell.Area;
					cover += cell.Cover;
				}
				if (area != 0)
				{
					// A cell with nonzero area is a partly covered pixel; its alpha comes from the
					// running cover minus the cell's own area.
					int alpha = ScaleValue((cover << (ByteCodec.Shift + 1)) - area);
					if (alpha != 0)
					{
						meshBuffer.Fill(x, alpha);
					}
					x++;
				}
				// The gap up to the next cell's X is fully inside the current cover, so it is
				// emitted as one span.
				if (count != 0 && cell.X > x)
				{
					int alpha = ScaleValue(cover << (ByteCodec.Shift + 1));
					if (alpha != 0)
					{
						meshBuffer.Translate(x, cell.X - x, alpha);
					}
				}
			}
			// Rows that produce no output are skipped, and the loop moves on to the next row.
			if (meshBuffer.GetLength() != 0)
			{
				break;
			}
			currentRow++;
		}
		// Records which row the mesh buffer now holds, then advances for the next call.
		meshBuffer.SetBitCount(currentRow);
		currentRow++;
		return true;
	}

	public int ScaleValue(int value)
	{
		// The net shift is Shift + 1, which undoes the shift applied by the caller; the sign is
		// then dropped so either winding direction counts.
		if ((value >>= ByteCodec.Shift * 2 + 1 - ByteCodec.Shift) < 0)
		{
			value = -value;
		}
		if (fillRule == FillRule.EvenOdd)
		{
			// Under EvenOdd, coverage wraps modulo DoubleScale and folds down above Scale, so
			// overlapping areas cancel.
			value &= ByteCodec.DoubleMask;
			if (value > ByteCodec.Scale)
			{
				value = ByteCodec.DoubleScale - value;
			}
		}
		if (value > ByteCodec.Mask)
		{
			value = ByteCodec.Mask;
		}
		return value;
	}

	/// <summary>
	/// This is a full BeginScan call, so it closes any open subpath and sorts the buffer.
	/// </summary>
	public bool IsValid() => BeginScan();
}

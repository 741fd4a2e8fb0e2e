/*
 * Applies a per-pixel light mask to each layer's byte pixels. The constructor loads the mask once
 * from the machine's custom path and flips it to match the selected machine. The mask is kept only
 * if its size equals the machine's pixel grid. ProcessLayer and ProcessRows then scale every lit
 * pixel by the mask byte at the same position, and do nothing while no mask is kept.
 */
using System;
using System.Diagnostics;
using System.IO;
using FCore.pelleria;
using SkiaSharp;

internal sealed class LightMaskExposure : ExposureInfo
{
	/// <summary>
	/// Mask bytes in row-major order, indexed x + width * y; null when the mask is off, the file is
	/// missing, or the size differs.
	/// </summary>
	private byte[] maskPixels;

	private int width;

	private int height;

	public LightMaskExposure(Machine machine)
		: base(ResourceStrings2.lul(), true)
	{
		width = machine.PixelsX;
		height = machine.PixelsY;
		if (machine.LightMaskActivated && File.Exists(machine.LightMaskCustomPath))
		{
			SKBitmap sKBitmap = SKBitmap.Decode(machine.LightMaskCustomPath);
			try
			{
				if (sKBitmap != null && sKBitmap.Width == width && sKBitmap.Height == height)
				{
					if (AppSettings.GetSelectedMachine().FlipX)
					{
						BitmapHelpers.FlipHorizontal(sKBitmap);
					}
					if (AppSettings.GetSelectedMachine().FlipY)
					{
						BitmapHelpers.FlipVertical(sKBitmap);
					}
					maskPixels = BitmapHelpers.GetPixelBytes(sKBitmap, true);
				}
			}
			finally
			{
				((IDisposable)sKBitmap)?.Dispose();
			}
		}
	}

	public override void ProcessLayer(byte[] pixels, int layer)
	{
		if (maskPixels != null && maskPixels.Length == pixels.Length)
		{
			Stopwatch stopwatch = StartTiming();
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					int num = i + width * j;
					// A fully lit pixel takes the mask value as it is, and a zero pixel stays off.
					if (pixels[num] == byte.MaxValue)
					{
						pixels[num] = maskPixels[num];
					}
					else if (pixels[num] > 0 && pixels[num] < byte.MaxValue)
					{
						// A partial pixel scales by mask/255 and is truncated, e.g. 128 with mask
						// 200 gives 128/255*200 = 100.4, stored as 100.
						pixels[num] = (byte)((float)pixels[num] / 255f * (float)(int)maskPixels[num]);
					}
				}
			}
			StopTiming(stopwatch);
		}
	}

	public override void ProcessRows(byte[] row, int rowIndex, int count)
	{
		// Mask length divided by height is one row's byte count, so the row must have exactly that
		// length; rowIndex picks the matching mask row.
		if (maskPixels != null && maskPixels.Length / height == row.Length)
		{
			Stopwatch stopwatch = StartTiming();
			int num = rowIndex;
			for (int i = 0; i < width; i++)
			{
				int num2 = i + width * num;
				if (row[i] == byte.MaxValue)
				{
					row[i] = maskPixels[num2];
					continue;
				}
				if (row[i] <= 0 || row[i] >= byte.MaxValue)
				{
					continue;
				}
				row[i] = (byte)((float)row[i] / 255f * (float)(int)maskPixels[num2]);
			}
			StopTiming(stopwatch);
		}
	}
}

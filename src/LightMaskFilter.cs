/*
 * Multiplies rendered slice bytes by a per-pixel grayscale light mask taken from a custom image,
 * either for a whole layer or for one row at a time. The constructor leaves the mask null unless
 * the feature is on and the image exists and decodes at exactly the machine's pixel size. When it
 * does load the mask, it mirrors it to match the machine's flip settings. With a null or wrongly
 * sized mask, both write methods leave the data untouched.
 */
using System.Diagnostics;
using System.IO;
using FCore.pelleria;
using SkiaSharp;

internal sealed class LightMaskFilter : ByteWriterBase
{
	private byte[] mask;
	private int pixelsX;
	private int pixelsY;

	public LightMaskFilter(Machine machine) : base(LocalizedStrings.LocalizedText008(), true)
	{
		pixelsX = machine.PixelsX;
		pixelsY = machine.PixelsY;

		if (!machine.LightMaskActivated)
		{
			return;
		}

		if (!File.Exists(machine.LightMaskCustomPath))
		{
			return;
		}

		using (SKBitmap bitmap = SKBitmap.Decode(machine.LightMaskCustomPath))
		{
			if (bitmap == null)
			{
				return;
			}

			if (bitmap.Width != pixelsX)
			{
				return;
			}

			if (bitmap.Height != pixelsY)
			{
				return;
			}

			if (SceneState.GetMachine().FlipX)
			{
				DrawingHelpers.FlipHorizontal(bitmap);
			}

			if (SceneState.GetMachine().FlipY)
			{
				DrawingHelpers.FlipVertical(bitmap);
			}

			mask = DrawingHelpers.GetPixelBytes(bitmap, true);
		}
	}

	public override void WriteBytes(byte[] data, int layer)
	{
		if (mask == null)
		{
			return;
		}

		if (mask.Length != data.Length)
		{
			return;
		}

		Stopwatch watch = StartTimer();
		for (int x = 0; x < pixelsX; x++)
		{
			for (int y = 0; y < pixelsY; y++)
			{
				int index = x + pixelsX * y;
				if (data[index] == 255)
				{
					data[index] = mask[index];
				}
				else if (data[index] > 0 && data[index] < 255)
				{
					// Partially lit pixels are scaled by the mask: data 128 with mask 200 gives
					// 128/255*200 ≈ 100.4, which is truncated to 100. Pixels at zero stay zero.
					data[index] = (byte)(data[index] / 255f * mask[index]);
				}
			}
		}

		StopTimer(watch);
	}

	public override void WriteBytesRange(byte[] data, int row, int count)
	{
		if (mask == null)
		{
			return;
		}

		if (mask.Length / pixelsY != data.Length)
		{
			return;
		}

		Stopwatch watch = StartTimer();
		int y = row;
		for (int x = 0; x < pixelsX; x++)
		{
			int maskIndex = x + pixelsX * y;
			if (data[x] == 255)
			{
				data[x] = mask[maskIndex];
			}
			else if (data[x] > 0 && data[x] < 255)
			{
				data[x] = (byte)(data[x] / 255f * mask[maskIndex]);
			}
		}

		StopTimer(watch);
	}
}

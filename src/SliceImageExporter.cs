/*
 * Exports and imports build layers as PNG slice images. The machine constructor picks a bit depth
 * from the slice format and, for one 24-bit format, sets the mono X-direction flag. ApplySlices
 * wraps each loaded layer in a PngCodec. WriteSlice writes one slice, found by layer index, to a
 * file under Path. TryParseEntry reads a matching file back into Slices.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore;
using FCore.pelleria;
using SkiaSharp;

internal class SliceImageExporter : SliceBase
{
	private int bitDepth;

	private bool monoXDir;

	public SliceImageExporter(string name, Machine mach, PrintProfile prof, SKBitmap screenBytes, int aLayerNr, float sliderPos)
		: base(mach, prof, name)
	{
		SetExported(true);
		LayerCount = aLayerNr;
		SetMonoXDir(value: false);
		// Format id 0 maps to 8 bits, the two listed 24-bit formats to 24, and any other format
		// falls through to 32.
		if ((int)mach.SliceFormatId == 0)
		{
			SetBitDepth(8);
		}
		else if (mach.SliceFormatId == SliceFormat.Png24)
		{
			SetBitDepth(24);
		}
		else if (mach.SliceFormatId == SliceFormat.Png24_MonoScreenXDir)
		{
			SetBitDepth(24);
			SetMonoXDir(value: true);
		}
		else
		{
			SetBitDepth(32);
		}
	}

	public SliceImageExporter(string foldername)
		: base(foldername)
	{
		SetExported(true);
	}

	public int GetBitDepth()
	{
		return bitDepth;
	}

	public void SetBitDepth(int nBitDepth)
	{
		bitDepth = nBitDepth;
	}

	public bool GetMonoXDir()
	{
		return monoXDir;
	}

	public void SetMonoXDir(bool value)
	{
		monoXDir = value;
	}

	public override string GetFileExtension()
	{
		return Path;
	}

	public override void ApplySlices(List<BuildLayer> loadedLayers)
	{
		foreach (BuildLayer loadedLayer in loadedLayers)
		{
			// Using Slices.Count as the index numbers the new layers in order, continuing from any
			// slices already held.
			PngCodec pngCodec = new PngCodec(Slices.Count, loadedLayer.ZPositionMm, loadedLayer.ThicknessMm, null);
			pngCodec.AssignItems(loadedLayer.GetItems());
			Slices.Add(pngCodec);
		}
	}

	protected override void WriteSlice(int nr)
	{
		// Only the first slice with this index is written. An index with no slice returns without
		// creating a file.
		BuildLayer buildLayer = Slices.Where(layer => layer.LayerIndex == nr).FirstOrDefault();
		if (buildLayer == null)
		{
			return;
		}
		PngCodec pngCodec = (PngCodec)buildLayer;
		if (pngCodec.Filename == null)
		{
			// The file name is built once and kept on the codec, so later writes of the same slice
			// reuse it.
			pngCodec.Filename = pngCodec.AppendSuffix(GetSliceFileName(), this);
		}
		// FileMode.Create overwrites an existing file of that name. The finally block disposes the
		// stream even when writing throws.
		FileStream fileStream = new FileStream(Path + FileSystemHelper.GetSeparator() + pngCodec.Filename, FileMode.Create);
		try
		{
			pngCodec.WriteStream(fileStream, this);
		}
		finally
		{
			fileStream.Dispose();
		}
	}

	public override bool TryParseEntry(Stream fileReadStream, string filename)
	{
		// A file is accepted only if its lower-cased extension equals one looked-up string and its
		// lower-cased name lacks another. Every other entry returns false and adds nothing.
		if (FileSystemHelper.GetLowerExtension(filename).Equals(EncodedStringTable.LookupString(-2032512729)) && !filename.ToLower().Contains(EncodedStringTable.LookupString(-2032627954)))
		{
			// Each parsed slice is created with index 0 and zero position and thickness before its
			// stream is read.
			PngCodec pngCodec = new PngCodec(0, 0f, 0f, filename);
			pngCodec.ReadStream(fileReadStream, this);
			Slices.Add(pngCodec);
			return true;
		}
		return false;
	}
}

/*
 * Describes a binary slice-file format. The export constructor copies machine and profile settings
 * into properties, scaling time values by 1/1000, and encodes a resized thumbnail. WriteContent
 * writes a fixed header of settings, the preview bytes and the slice count, and ReadContent reads
 * the same fields back in the same order. ReadLayer then builds one slice per index and depends on
 * LayerThickness and XyResolution, which ReadContent sets, so the header must be read first.
 * Alongside the format are two small canvas drawings, a file-name builder and a plain bounds
 * record.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Draws a triangle outline and a rectangle, with every coordinate given as a fraction between 0
/// and 1.
/// </summary>
internal sealed class SupportPatternLayer : CanvasBase
{
	protected override void DrawCanvas()
	{
		// The apex sits at (0.5, 0.25) and the base runs from (0.2, 0.7) to (0.8, 0.7), drawn with
		// a line width of 1.
		DrawPolygon(new SkiaSharp.SKPoint[3]
		{
			new SkiaSharp.SKPoint(0.5f, 0.25f),
			new SkiaSharp.SKPoint(0.8f, 0.7f),
			new SkiaSharp.SKPoint(0.2f, 0.7f)
		}, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
		DrawRectangle(0.1f, 0.1f, 0.8f, 0.4f, ForegroundColor(), false, 1f);
	}
}
#nullable disable
/// <summary>
/// Holds a base name and a suffix and joins them with fixed resource-string pieces.
/// </summary>
public sealed class ExportFileName
{
	private string baseName;

	private string suffix;

	/// <summary>
	/// Removes every occurrence of one resource-string piece from label and lowercases the rest, so
	/// a null label throws here; suffix is stored unchanged.
	/// </summary>
	public ExportFileName(string label, string suffix)
	{
		SetBaseName(label.Replace(ResourceStrings.GetString(1582499358), string.Empty).ToLower());
		SetSuffix(suffix);
	}

	public string GetBaseName()
	{
		return baseName;
	}

	public void SetBaseName(string a)
	{
		baseName = a;
	}

	public string GetSuffix()
	{
		return suffix;
	}

	public void SetSuffix(string a)
	{
		suffix = a;
	}

	/// <summary>
	/// Only the first use of the base name is lowercased. The later two match it only while the
	/// stored name is already lowercase, which the constructor ensures but SetBaseName does not. A
	/// null suffix adds nothing, because string concatenation treats null as empty.
	/// </summary>
	public string BuildFileName()
	{
		return GetBaseName().ToLower() + ResourceStrings.GetString(1582508611) + GetSuffix() + ResourceStrings.GetString(1582508661) + GetBaseName() + ResourceStrings.GetString(1582508655) + GetBaseName();
	}

	/// <summary>
	/// Starts from a fixed prefix and wraps each base name in the same two pieces, in list order.
	/// An empty list returns only the prefix, and duplicate entries are appended once per
	/// occurrence.
	/// </summary>
	public static string JoinFileNames(List<ExportFileName> a)
	{
		ExportFileName t = null;
		string text = ResourceStrings2.kmw() + ResourceStrings.GetString(1582508643);
		foreach (ExportFileName item in a)
		{
			t = item;
			text = text + ResourceStrings.GetString(1582508561) + t.GetBaseName() + ResourceStrings.GetString(1582500785);
		}
		return text;
	}
}
internal sealed class LayerFileFormat : FileFormatBase
{
	/// <summary>
	/// These defaults are written as they are unless ReadContent has replaced them.
	/// </summary>
	private int version = 2;

	private short unknownValue = 49;

	/// <summary>
	/// The preview width and height set both the size the thumbnail is resized to and the preview
	/// byte count on read: 224 × 168 × 2 = 75264 bytes.
	/// </summary>
	private uint previewWidth = 224u;

	private uint previewReserved1 = 42u;

	private uint previewHeight = 168u;

	private uint previewReserved2 = 10u;

	private double xyResolution;

	private double layerThickness;

	private double exposureTime;

	private double offTimeBetweenLayers;

	private double exposureTimeBottom;

	private uint bottomLayerCount;

	private double zLiftDistance;

	private double zLiftSpeed;

	private double zLiftRetractSpeed;

	private double volume;

	private uint sliceCount;

	/// <summary>
	/// Holds the encoded preview, which is written with no length prefix, so a reader must derive
	/// its size from the width and height.
	/// </summary>
	private byte[] previewData;

	[System.ComponentModel.ReadOnly(true)]
	[LocalizedCategory("OtherFileProperties")]
	[PropertyInfoAttribute("version", null, null)]
	public int Version
	{
		get
		{
			return version;
		}
		set
		{
			version = value;
		}
	}

	[System.ComponentModel.ReadOnly(true)]
	[LocalizedCategory("OtherFileProperties")]
	[PropertyInfoAttribute("unknown", null, null)]
	public short UnknownValue
	{
		get
		{
			return unknownValue;
		}
		set
		{
			unknownValue = value;
		}
	}

	[System.ComponentModel.ReadOnly(true)]
	[LocalizedCategory("OtherFileProperties")]
	[PropertyInfoAttribute("xyResolution", null, null)]
	public double XyResolution
	{
		get
		{
			return xyResolution;
		}
		set
		{
			xyResolution = value;
		}
	}

	[System.ComponentModel.ReadOnly(true)]
	[LocalizedCategory("OtherFileProperties")]
	[PropertyInfoAttribute("layerThickness", null, null)]
	public double LayerThickness
	{
		get
		{
			return layerThickness;
		}
		set
		{
			layerThickness = value;
		}
	}

	[LocalizedCategory("Exposure")]
	[PropertyInfoAttribute("ExposureTime", null, null)]
	public double ExposureTime
	{
		get
		{
			return exposureTime;
		}
		set
		{
			exposureTime = value;
		}
	}

	[LocalizedCategory("Exposure")]
	[PropertyInfoAttribute("OffTimeBetweenLayers", null, null)]
	public double OffTimeBetweenLayers
	{
		get
		{
			return offTimeBetweenLayers;
		}
		set
		{
			offTimeBetweenLayers = value;
		}
	}

	[LocalizedCategory("Exposure")]
	[PropertyInfoAttribute("ExposureTimeBottom", null, null)]
	public double ExposureTimeBottom
	{
		get
		{
			return exposureTimeBottom;
		}
		set
		{
			exposureTimeBottom = value;
		}
	}

	[LocalizedCategory("Exposure")]
	[PropertyInfoAttribute("NrOfBottomLayers", null, null)]
	public uint BottomLayerCount
	{
		get
		{
			return bottomLayerCount;
		}
		set
		{
			bottomLayerCount = value;
		}
	}

	[LocalizedCategory("Movement")]
	[PropertyInfoAttribute("ZLiftDistance", null, null)]
	public double ZLiftDistance
	{
		get
		{
			return zLiftDistance;
		}
		set
		{
			zLiftDistance = value;
		}
	}

	[LocalizedCategory("Movement")]
	[PropertyInfoAttribute("ZLiftSpeed", null, null)]
	public double ZLiftSpeed
	{
		get
		{
			return zLiftSpeed;
		}
		set
		{
			zLiftSpeed = value;
		}
	}

	[LocalizedCategory("Movement")]
	[PropertyInfoAttribute("ZLiftRetract", null, null)]
	public double ZLiftRetractSpeed
	{
		get
		{
			return zLiftRetractSpeed;
		}
		set
		{
			zLiftRetractSpeed = value;
		}
	}

	[System.ComponentModel.ReadOnly(true)]
	[LocalizedCategory("OtherFileProperties")]
	[PropertyInfoAttribute("Volume", null, null)]
	public double Volume
	{
		get
		{
			return volume;
		}
		set
		{
			volume = value;
		}
	}

	[System.ComponentModel.ReadOnly(true)]
	[LocalizedCategory("OtherFileProperties")]
	[PropertyInfoAttribute("slice_count", null, null)]
	public uint SliceCount
	{
		get
		{
			return sliceCount;
		}
		set
		{
			sliceCount = value;
		}
	}

	/// <summary>
	/// Opens an existing file; the properties keep their defaults until ReadContent fills them.
	/// </summary>
	public LayerFileFormat(string fileName)
		: base(fileName)
	{
		SetExported(false);
	}

	/// <summary>
	/// Builds an export from machine and profile settings; an ExposureTime of 2500 in the profile
	/// becomes 2.5 here.
	/// </summary>
	public LayerFileFormat(string fileName, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, SkiaSharp.SKBitmap thumbnail, int sliceCount, float factor)
		: base(machine, profile, fileName)
	{
		SetExported(false);
		SetFilePath(fileName, ResourceStrings.GetString(1582403699));
		XyResolution = machine.GetPixelPitch().X;
		LayerThickness = profile.LayerThickness / 1000f;
		ExposureTime = profile.ExposureTime / 1000.0;
		OffTimeBetweenLayers = profile.ExposureOffTimeBetweenLayers / 1000.0;
		ExposureTimeBottom = profile.ExposureTimeBottom / 1000.0;
		BottomLayerCount = (uint)profile.ExposureNrOfBottomLayers;
		ZLiftDistance = profile.ZLiftDistance;
		ZLiftSpeed = profile.ZLiftSpeed;
		ZLiftRetractSpeed = profile.ZLiftSpeedRetract;
		Volume = AppSettings.GetTotalVolume() / 1000f;
		// The resized copy is disposed after encoding, while the caller's thumbnail is left
		// undisposed.
		SkiaSharp.SKBitmap sKBitmap = BitmapHelpers.ResizeBitmap(thumbnail, (int)previewWidth, (int)previewHeight);
		previewData = PixelRunCodec.EncodeRgb555Rle(BitmapHelpers.GetPixelBytes(sKBitmap, false), false, false);
		sKBitmap.Dispose();
		SliceCount = (uint)sliceCount;
	}

	/// <summary>
	/// Appends to Slices without clearing it, so a second call continues numbering from the
	/// existing count.
	/// </summary>
	public override void ConvertLayers(List<Layer> a)
	{
		foreach (Layer item in a)
		{
			// The index comes from Slices.Count before the Add, which gives 0, 1, 2 for an empty
			// list.
			SliceLayer2 cyn2 = new SliceLayer2(Slices.Count, item.CenterZ, item.LayerThickness);
			cyn2.AssignContours(item.GetContourList());
			Slices.Add(cyn2);
		}
	}

	/// <summary>
	/// The field order here must match ReadContent exactly, since nothing in the stream marks where
	/// fields begin. The writer is not disposed, so the stream stays open.
	/// </summary>
	protected override void WriteContent(Stream a)
	{
		BinaryWriter binaryWriter = new BinaryWriter(a);
		BinaryHelper.WriteInt32(binaryWriter, Version);
		BinaryHelper.WriteInt16(binaryWriter, UnknownValue);
		BinaryHelper.WriteDouble(binaryWriter, XyResolution);
		BinaryHelper.WriteDouble(binaryWriter, LayerThickness);
		BinaryHelper.WriteDouble(binaryWriter, ExposureTime);
		BinaryHelper.WriteDouble(binaryWriter, OffTimeBetweenLayers);
		BinaryHelper.WriteDouble(binaryWriter, ExposureTimeBottom);
		BinaryHelper.WriteUInt32(binaryWriter, BottomLayerCount);
		BinaryHelper.WriteDouble(binaryWriter, ZLiftDistance);
		BinaryHelper.WriteDouble(binaryWriter, ZLiftSpeed);
		BinaryHelper.WriteDouble(binaryWriter, ZLiftRetractSpeed);
		BinaryHelper.WriteDouble(binaryWriter, Volume);
		BinaryHelper.WriteUInt32(binaryWriter, previewWidth);
		BinaryHelper.WriteUInt32(binaryWriter, previewReserved1);
		BinaryHelper.WriteUInt32(binaryWriter, previewHeight);
		BinaryHelper.WriteUInt32(binaryWriter, previewReserved2);
		// The raw preview bytes go straight into the stream between the header values and the
		// slice count.
		binaryWriter.Write(previewData);
		BinaryHelper.WriteUInt32(binaryWriter, SliceCount);
	}

	protected override void ReadContent(Stream a)
	{
		BinaryReader binaryReader = new BinaryReader(a);
		Version = BinaryHelper.ReadInt32(binaryReader);
		UnknownValue = BinaryHelper.ReadInt16(binaryReader);
		XyResolution = BinaryHelper.ReadDouble(binaryReader);
		LayerThickness = BinaryHelper.ReadDouble(binaryReader);
		ExposureTime = BinaryHelper.ReadDouble(binaryReader);
		OffTimeBetweenLayers = BinaryHelper.ReadDouble(binaryReader);
		ExposureTimeBottom = BinaryHelper.ReadDouble(binaryReader);
		// Written as UInt32 but read as Int32 and cast back; an unchecked int-to-uint cast keeps
		// the bits, so a value such as 3 comes back as 3.
		BottomLayerCount = (uint)BinaryHelper.ReadInt32(binaryReader);
		ZLiftDistance = BinaryHelper.ReadDouble(binaryReader);
		ZLiftSpeed = BinaryHelper.ReadDouble(binaryReader);
		ZLiftRetractSpeed = BinaryHelper.ReadDouble(binaryReader);
		Volume = BinaryHelper.ReadDouble(binaryReader);
		previewWidth = (uint)BinaryHelper.ReadInt32(binaryReader);
		previewReserved1 = (uint)BinaryHelper.ReadInt32(binaryReader);
		previewHeight = (uint)BinaryHelper.ReadInt32(binaryReader);
		previewReserved2 = (uint)BinaryHelper.ReadInt32(binaryReader);
		// The product is computed as a long so it cannot overflow. It is rejected if it exceeds
		// int.MaxValue or, on a seekable stream, the remaining bytes, which stops a corrupt header
		// from forcing a huge allocation.
		long count = (long)previewWidth * previewHeight * 2;
		if (count > int.MaxValue || (a.CanSeek && count > a.Length - a.Position))
		{
			throw new InvalidDataException();
		}
		previewData = binaryReader.ReadBytes((int)count);
		// ReadBytes returns a shorter array at the end of the stream instead of throwing, so this
		// check turns a short read into an exception.
		if (previewData.Length != count)
		{
			throw new EndOfStreamException();
		}
		// Each call decodes the preview into a Bgra8888 bitmap and appends another entry to the
		// preview list.
		SkiaSharp.SKBitmap item = BitmapHelpers.CreateBitmapFromBytes(PixelRunCodec.DecodeRle16RgbaLe((int)previewWidth, (int)previewHeight, previewData), (int)previewWidth, (int)previewHeight, SkiaSharp.SKColorType.Bgra8888);
		GetPreviewList().Add(item);
		// The slice count follows the preview, so it can only be read after exactly count preview
		// bytes have been consumed.
		SliceCount = BinaryHelper.ReadUInt32(binaryReader);
		SetupPrintVolume(100f, 100f, 100, 100, (int)SliceCount);
	}

	/// <summary>
	/// Index d places the slice at its layer's centre, (d + 0.5) × thickness; with a thickness of
	/// 0.05, d = 2 gives 0.125. Slices are appended, so the call order sets their positions.
	/// </summary>
	protected override void ReadLayer(Stream a, int d)
	{
		SliceLayer2 obj = new SliceLayer2(d, (float)(0.5 * LayerThickness + d * LayerThickness), (float)LayerThickness);
		obj.ReadRecord(a, this);
		if (d == 0)
		{
			// Only layer 0 sets the file resolution and print area; 1440 pixels at an XyResolution
			// of 0.05 gives a width of 72.
			SetFileResolution(new IntPair((int)obj.resolutionX, (int)obj.resolutionY));
			SetPrintArea(new Vector2((float)obj.resolutionX * (float)XyResolution, (float)obj.resolutionY * (float)XyResolution));
		}
		Slices.Add(obj);
	}
}
/// <summary>
/// Draws a line near the top and a square outline, using theme colors and a line width of 2.
/// </summary>
internal sealed class FrameSupportLayer : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawLine(0.1f, 0.1f, 0.9f, 0.1f, ThemeConfig.GetHeaderFillColor(), 2f);
		DrawRectangle(0.25f, 0.25f, 0.5f, 0.5f, ThemeConfig.GetAccentFillColor(), false, 2f);
	}
}
/// <summary>
/// Plain data record. The minimums start at float.MaxValue and the maximums at float.MinValue, so
/// any real coordinate is smaller or larger than them. Until a point is folded in, min is greater
/// than max. The list fields stay null until something assigns them.
/// </summary>
internal sealed class LayerBounds
{
	public Vector3 minBounds = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

	public Vector3 maxBounds = new Vector3(float.MinValue, float.MinValue, float.MinValue);

	public Vector3 origin = Vector3.Zero2;

	public Matrix4 mesh;

	public float minX;

	public float minY;

	public float minZ;

	public float maxX;

	public float maxY;

	public int pointCount;

	public bool isSupported;

	public float supportRadius;

	public List<int> supportIndices;

	public List<float> supportWeights;

	public List<int> contourIndices;

	public float heightOffset;

	public List<int> triangleIndices;
}

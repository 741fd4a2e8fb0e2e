/*
 * Bounds pairs two vertex indices with two face indices and four vectors, which ResolveValues
 * fills from a mesh: the two vertex positions, a normal taken from one face or from the normalized
 * sum of two, and a transformed copy of that normal. The rest of the file holds pieces that share
 * no state with Bounds. There are plain get/set holders for settings and layer data, and canvas
 * renderers that draw fixed shapes from fractional coordinates. ImageInfo2 turns layers into
 * TiffCodec slices and writes or reads them. ScaleCache caches two settings values and adds
 * lifecycle entries to a shared list under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public partial struct Bounds : IEquatable<Bounds>
{
	/// <summary>
	/// Vertex index whose mesh position ResolveValues transforms into FirstValue; Swap exchanges it
	/// with SecondIndex.
	/// </summary>
	public int FirstIndex;

	public int SecondIndex;

	/// <summary>
	/// Face index into mesh.GetTriangles(); Equals compares it, unlike the two vertex indices.
	/// </summary>
	public int ThirdIndex;

	public int FourthIndex;

	/// <summary>
	/// Transformed position of vertex FirstIndex after ResolveValues, and Vector3.Zero2 when the
	/// struct was built from indices alone.
	/// </summary>
	public Vector3 FirstValue;

	public Vector3 SecondValue;

	/// <summary>
	/// ResolveValues sets this to FourthValue passed through mesh.TransformVertex, so it always
	/// follows the chosen normal.
	/// </summary>
	public Vector3 ThirdValue;

	/// <summary>
	/// Face normal chosen by ResolveValues.
	/// </summary>
	public Vector3 FourthValue;

	/// <summary>
	/// Sets the four indices only; the vectors stay at Vector3.Zero2 until ResolveValues runs.
	/// </summary>
	public Bounds(int firstIndex, int secondIndex, int thirdIndex, int fourthIndex)
	{
		FirstIndex = firstIndex;
		SecondIndex = secondIndex;
		ThirdIndex = thirdIndex;
		FourthIndex = fourthIndex;
		FirstValue = Vector3.Zero2;
		SecondValue = Vector3.Zero2;
		ThirdValue = Vector3.Zero2;
		FourthValue = Vector3.Zero2;
	}

	/// <summary>
	/// Argument order differs from field order: the two face indices come last, after the four
	/// vectors.
	/// </summary>
	public Bounds(int firstIndex, int secondIndex, Vector3 firstValue, Vector3 secondValue, Vector3 thirdValue, Vector3 fourthValue, int thirdIndex, int fourthIndex)
	{
		FirstIndex = firstIndex;
		SecondIndex = secondIndex;
		FirstValue = firstValue;
		SecondValue = secondValue;
		ThirdValue = thirdValue;
		FourthValue = fourthValue;
		ThirdIndex = thirdIndex;
		FourthIndex = fourthIndex;
	}

	/// <summary>
	/// GridPosition's aliases point at other fields: row reads Column, column reads Row, rowSpan
	/// reads ColumnSpan, columnSpan reads RowSpan, origin reads Extent, position reads Origin, and
	/// the min and max sizes are its primary and secondary vectors.
	/// </summary>
	public Bounds(GridPosition position)
	{
		FirstIndex = position.row;
		SecondIndex = position.column;
		FirstValue = position.GetMinSize();
		SecondValue = position.GetMaxSize();
		ThirdValue = position.origin;
		FourthValue = position.position;
		ThirdIndex = position.rowSpan;
		FourthIndex = position.columnSpan;
	}

	/// <summary>
	/// Overwrites all four vectors on this instance and returns a copy of it. Only the four indices
	/// are read, so any earlier vector values have no effect on the result.
	/// </summary>
	public Bounds ResolveValues(Mesh mesh)
	{
		// A ThirdIndex or FourthIndex of -1 marks a missing face. With one face missing,
		// FourthValue is taken from the other face's NormalVector alone.
		if (ThirdIndex == -1 && FourthIndex != -1)
		{
			FourthValue = mesh.GetTriangles()[FourthIndex].NormalVector;
		}
		else if (ThirdIndex != -1 && FourthIndex == -1)
		{
			FourthValue = mesh.GetTriangles()[ThirdIndex].NormalVector;
		}
		else
		{
			// With both faces present, their NormalVector values are summed and the sum is passed through
			// Normalized.
			Vector3 sum = mesh.GetTriangles()[ThirdIndex].NormalVector + mesh.GetTriangles()[FourthIndex].NormalVector;
			FourthValue = sum.Normalized();
		}
		// Has to follow the branch above, since it transforms the FourthValue just chosen.
		ThirdValue = mesh.TransformVertex(FourthValue);
		// Vertex positions go through TransformPoint, while the normal above went through
		// TransformVertex.
		FirstValue = mesh.TransformPoint(mesh.GetVertices()[FirstIndex]);
		SecondValue = mesh.TransformPoint(mesh.GetVertices()[SecondIndex]);
		return this;
	}

	/// <summary>
	/// Points from FirstValue to SecondValue; First (1,0,0) and Second (4,4,0) give (3,4,0).
	/// </summary>
	public Vector3 ComputeDelta()
	{
		return SecondValue - FirstValue;
	}

	/// <summary>
	/// Length of ComputeDelta; the (3,4,0) example gives 5.
	/// </summary>
	public float ComputeDeltaMagnitude()
	{
		return ComputeDelta().Length();
	}

	/// <summary>
	/// Returns ComputeDelta as a unit vector in the same direction, so (3,4,0) becomes (0.6,0.8,0).
	/// </summary>
	public Vector3 ComputeDeltaNegated()
	{
		return ComputeDelta().Normalized();
	}

	/// <summary>
	/// Reverses the edge by exchanging first and second index and value; the face indices,
	/// ThirdValue and FourthValue stay as they are. The first pair is saved in locals before it is
	/// overwritten.
	/// </summary>
	public void Swap()
	{
		Vector3 firstValue = FirstValue;
		int firstIndex = FirstIndex;
		FirstIndex = SecondIndex;
		FirstValue = SecondValue;
		SecondIndex = firstIndex;
		SecondValue = firstValue;
	}

	/// <summary>
	/// Equal means the same face indices and the same FirstValue and SecondValue in the same order.
	/// FirstIndex, SecondIndex, ThirdValue and FourthValue are not compared, so a swapped copy
	/// equals the original only when both endpoints coincide.
	/// </summary>
	public bool Equals(Bounds other)
	{
		if (other.ThirdIndex != ThirdIndex)
		{
			return false;
		}
		if (other.FourthIndex != FourthIndex)
		{
			return false;
		}
		if (other.FirstValue == FirstValue)
		{
			return other.SecondValue == SecondValue;
		}
		return false;
	}
}
/// <summary>
/// Carries a list of ChildItem as an IModelItem; it keeps the reference it is given, so later
/// changes to that list show through Items.
/// </summary>
internal sealed class ItemsEvent : IModelItem
{
	public List<ChildItem> Items;

	public ItemsEvent(List<ChildItem> items)
	{
		Items = items;
	}
}
/// <summary>
/// Draws a label from Name, a rectangle and a triangle, all with coordinates between 0 and 1. The
/// triangle uses the header fill colour and the other two use ForegroundColor.
/// </summary>
internal sealed class TriangleOverlayRenderer : CanvasBase
{
	protected override void DrawCanvas()
	{
		DrawLabel(ForegroundColor(), Name, 0f, 0f, 1f, false);
		DrawRectangle(0.1f, 0.8f, 0.8f, 0.1f, ForegroundColor(), false, 1f);
		DrawPolygon([
			new SkiaSharp.SKPoint(0.45f, 0.45f),
			new SkiaSharp.SKPoint(0.95f, 0.45f),
			new SkiaSharp.SKPoint(0.7f, 0.8f)
		], ThemeConfig.GetHeaderFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
	}
}
/// <summary>
/// Plain holder for a layer item's id, placement, rotation, opacity, style, points and label. The
/// setters store values unchecked, and GetItems returns the stored list itself.
/// </summary>
internal sealed class LayerItem
{
	private Guid id;

	private float x;

	private float y;

	private float width;

	private float height;

	private float rotation;

	private float opacity;

	private Rect style;

	private List<Vector2> items;

	private string label;

	public Guid GetId()
	{
		return id;
	}

	public void SetId(Guid value)
	{
		id = value;
	}

	public float GetX()
	{
		return x;
	}

	public void SetX(float value)
	{
		x = value;
	}

	public float GetY()
	{
		return y;
	}

	public void SetY(float value)
	{
		y = value;
	}

	public float GetWidth()
	{
		return width;
	}

	public void SetWidth(float value)
	{
		width = value;
	}

	public float GetHeight()
	{
		return height;
	}

	public void SetHeight(float value)
	{
		height = value;
	}

	public float GetRotation()
	{
		return rotation;
	}

	public void SetRotation(float value)
	{
		rotation = value;
	}

	public float GetOpacity()
	{
		return opacity;
	}

	public void SetOpacity(float value)
	{
		opacity = value;
	}

	public Rect GetStyle()
	{
		return style;
	}

	public void SetStyle(Rect value)
	{
		style = value;
	}

	public List<Vector2> GetItems()
	{
		return items;
	}

	public void SetItems(List<Vector2> value)
	{
		items = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}
}
/// <summary>
/// Holder for a setting with int current and default values, display text, flags, and showlist and
/// valuelist as object lists; the setters store what they are given without checks.
/// </summary>
internal sealed class RaftShapeValue
{
	private string type;

	private int currentValue;

	private int defaultValue;

	private string toolTip;

	private string showName;

	private bool isVisible;

	private bool isEnabled;

	private List<object> showList;

	private List<object> valueList;

	public string Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	public int currentvalue
	{
		get
		{
			return currentValue;
		}
		set
		{
			currentValue = value;
		}
	}

	public int defaultvalue
	{
		get
		{
			return defaultValue;
		}
		set
		{
			defaultValue = value;
		}
	}

	public string tooltip
	{
		get
		{
			return toolTip;
		}
		set
		{
			toolTip = value;
		}
	}

	public string showname
	{
		get
		{
			return showName;
		}
		set
		{
			showName = value;
		}
	}

	public bool visible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	public bool enable
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	public List<object> showlist
	{
		get
		{
			return showList;
		}
		set
		{
			showList = value;
		}
	}

	public List<object> valuelist
	{
		get
		{
			return valueList;
		}
		set
		{
			valueList = value;
		}
	}
}
/// <summary>
/// Same members as RaftShapeValue, except that showlist and valuelist hold strings.
/// </summary>
internal sealed class MiddleShapeSettings
{
	private string type;

	private int currentValue;

	private int defaultValue;

	private string toolTip;

	private string showName;

	private bool isVisible;

	private bool isEnabled;

	private List<string> showList;

	private List<string> valueList;

	public string Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	public int currentvalue
	{
		get
		{
			return currentValue;
		}
		set
		{
			currentValue = value;
		}
	}

	public int defaultvalue
	{
		get
		{
			return defaultValue;
		}
		set
		{
			defaultValue = value;
		}
	}

	public string tooltip
	{
		get
		{
			return toolTip;
		}
		set
		{
			toolTip = value;
		}
	}

	public string showname
	{
		get
		{
			return showName;
		}
		set
		{
			showName = value;
		}
	}

	public bool visible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	public bool enable
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	public List<string> showlist
	{
		get
		{
			return showList;
		}
		set
		{
			showList = value;
		}
	}

	public List<string> valuelist
	{
		get
		{
			return valueList;
		}
		set
		{
			valueList = value;
		}
	}
}
/// <summary>
/// Draws seven horizontal accent lines of width 2. Three are on the left between x 0 and 0.3, and
/// four are on the right between x 0.7 and 1. Two nested triangles with their apex to the right
/// follow.
/// </summary>
internal sealed class GridOverlayRenderer : CanvasBase
{
	protected override void DrawCanvas()
	{
		float num = 2f;
		DrawLine(0f, 0.3f, 0.3f, 0.3f, ThemeConfig.GetAccentFillColor(), num);
		DrawLine(0f, 0.5f, 0.3f, 0.5f, ThemeConfig.GetAccentFillColor(), num);
		DrawLine(0f, 0.7f, 0.3f, 0.7f, ThemeConfig.GetAccentFillColor(), num);
		DrawLine(0.7f, 0.1f, 1f, 0.1f, ThemeConfig.GetAccentFillColor(), num);
		DrawLine(0.7f, 0.3f, 1f, 0.3f, ThemeConfig.GetAccentFillColor(), num);
		DrawLine(0.7f, 0.7f, 1f, 0.7f, ThemeConfig.GetAccentFillColor(), num);
		DrawLine(0.7f, 0.9f, 1f, 0.9f, ThemeConfig.GetAccentFillColor(), num);
		DrawPolygon([
			new SkiaSharp.SKPoint(0.25f, 0.25f),
			new SkiaSharp.SKPoint(0.25f, 0.75f),
			new SkiaSharp.SKPoint(0.75f, 0.5f)
		], InverseColor(), false, ResourceStrings.GetString(1582508818), 1f);
		// This smaller triangle lies inside the first one and is drawn after it, in
		// ForegroundColor instead of InverseColor.
		DrawPolygon([
			new SkiaSharp.SKPoint(0.35f, 0.35f),
			new SkiaSharp.SKPoint(0.35f, 0.66f),
			new SkiaSharp.SKPoint(0.65f, 0.5f)
		], ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
	}
}
internal sealed class ScaleOverlayRenderer : CanvasBase
{
	protected override void DrawCanvas()
	{
		// Third colour is the accent fill offset by 30 through BitmapHelpers.OffsetColor.
		DrawCubeBottom(BaseColor(), ThemeConfig.GetAccentFillColor(), BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30));
	}
}
/// <summary>
/// Export context for TIFF slice images. The machine's slice format picks the bit depth and
/// reversed flag, layers become TiffCodec entries in Slices, and each entry is written to or read
/// from its own file.
/// </summary>
internal sealed class ImageInfo2 : ElementContext
{
	/// <summary>
	/// Stays 1 unless the machine constructor picks 8.
	/// </summary>
	private int bitDepth = 1;

	private bool reversed;

	public ImageInfo2(string name, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, SkiaSharp.SKBitmap bitmap, int layerCount, float layerHeight)
		: base(machine, profile, name)
	{
		SetExported(a: true);
		JobLayerCount = layerCount;
		// Reversed only for the two _Reversed formats: Tiff8_Reversed gives reversed true and bit
		// depth 8, while Tiff1_Reversed gives true and 1.
		SetReversed(machine.SliceFormatId == FCore.pelleria.SliceFormat.Tiff1_Reversed || machine.SliceFormatId == FCore.pelleria.SliceFormat.Tiff8_Reversed);
		SetColorType(ColorType.Grayscale);
		// Tiff8 and Tiff8_Reversed use 8 bits; every other format, including ones not named here,
		// gets 1.
		if (machine.SliceFormatId == FCore.pelleria.SliceFormat.Tiff8 || machine.SliceFormatId == FCore.pelleria.SliceFormat.Tiff8_Reversed)
		{
			SetBitDepth(8);
		}
		else
		{
			SetBitDepth(1);
		}
	}

	/// <summary>
	/// Name-only form: reversed stays false and bit depth stays 1 from the field defaults.
	/// </summary>
	public ImageInfo2(string name)
		: base(name)
	{
		SetExported(a: true);
	}

	public bool IsReversed()
	{
		return reversed;
	}

	public void SetReversed(bool value)
	{
		reversed = value;
	}

	public int GetBitDepth()
	{
		return bitDepth;
	}

	public void SetBitDepth(int value)
	{
		bitDepth = value;
	}

	public override string GetOutputFolder()
	{
		return Path;
	}

	/// <summary>
	/// Slices.Count is read before each Add, so the codecs get consecutive counts starting from the
	/// size Slices had on entry.
	/// </summary>
	public override void ConvertLayers(List<Layer> layers)
	{
		foreach (Layer layer in layers)
		{
			TiffCodec codec = new TiffCodec(Slices.Count, layer.PositionZMm, layer.ThicknessMm, null);
			codec.AssignItems(layer.GetItems());
			Slices.Add(codec);
		}
	}

	protected override void ExportLayer(int layerIndex)
	{
		Layer layer = Slices.Where(item => item.LayerIndex == layerIndex).FirstOrDefault();
		if (layer == null)
		{
			return;
		}
		// Every entry in Slices has to be a TiffCodec here, or this cast throws.
		TiffCodec codec = (TiffCodec)layer;
		// The file name is built from the pattern once and then kept on the codec, so later
		// exports of the same slice reuse it.
		if (codec.Filename == null)
		{
			codec.Filename = codec.ReplaceTokens(GetLayerFileNamePattern(), this);
		}
		using FileStream fileStream = new FileStream(Path + FileUtils.GetDirectorySeparator() + codec.Filename, FileMode.Create);
		// The stream was opened with FileMode.Create, which replaces an existing file, and it is
		// disposed when the method returns.
		codec.Deserialize(fileStream, this);
	}

	/// <summary>
	/// Accepts a file only when its extension matches one of the two looked-up strings. The codec
	/// starts with zero index, position and thickness and is then filled by ReadRecord.
	/// </summary>
	public override bool TryLoadLayer(Stream stream, string fileName)
	{
		string extension = FileUtils.GetLowerExtension(fileName);
		if (extension.Equals(ResourceStrings.GetString(1582538272)) || extension.Equals(ResourceStrings.GetString(1582538453)))
		{
			TiffCodec codec = new TiffCodec(0, 0f, 0f, fileName);
			codec.ReadRecord(stream, this);
			Slices.Add(codec);
			return true;
		}
		// An unmatched extension leaves Slices unchanged.
		return false;
	}
}
/// <summary>
/// Draws a rectangle and a triangle in the same foreground colour.
/// </summary>
internal sealed class PolygonOverlayRenderer : CanvasBase
{
	protected override void DrawCanvas()
	{
		SkiaSharp.SKColor sKColor = ForegroundColor();
		DrawRectangle(0.1f, 0.2f, 0.5f, 0.6f, sKColor, false, 1f);
		SkiaSharp.SKPoint[] skpoints = new SkiaSharp.SKPoint[3]
		{
			new SkiaSharp.SKPoint(0.5f, 0.5f),
			new SkiaSharp.SKPoint(0.9f, 0.8f),
			new SkiaSharp.SKPoint(0.9f, 0.2f)
		};
		DrawPolygon(skpoints.ToArray(), sKColor, false, ResourceStrings.GetString(1582508818), 1f);
	}
}
/// <summary>
/// Holder for a numeric setting with value, default, range, alarm limits, step, decimals and
/// display text. The setters neither keep currentvalue within minvalue and maxvalue nor compare the
/// limits with each other.
/// </summary>
internal sealed class NumericParameter12
{
	private string type;

	private double currentValue;

	private double defaultValue;

	private double maxValue;

	private double minValue;

	private double maxAlarmValue;

	private double minAlarmValue;

	private double stepValue;

	private int decimals;

	private string toolTip;

	private string showName;

	private string unit;

	private bool isVisible;

	private bool isEnabled;

	public string Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	public double currentvalue
	{
		get
		{
			return currentValue;
		}
		set
		{
			currentValue = value;
		}
	}

	public double defaultvalue
	{
		get
		{
			return defaultValue;
		}
		set
		{
			defaultValue = value;
		}
	}

	public double maxvalue
	{
		get
		{
			return maxValue;
		}
		set
		{
			maxValue = value;
		}
	}

	public double minvalue
	{
		get
		{
			return minValue;
		}
		set
		{
			minValue = value;
		}
	}

	public double maxalarmvalue
	{
		get
		{
			return maxAlarmValue;
		}
		set
		{
			maxAlarmValue = value;
		}
	}

	public double minalarmvalue
	{
		get
		{
			return minAlarmValue;
		}
		set
		{
			minAlarmValue = value;
		}
	}

	public double stepvalue
	{
		get
		{
			return stepValue;
		}
		set
		{
			stepValue = value;
		}
	}

	public int @decimal
	{
		get
		{
			return decimals;
		}
		set
		{
			decimals = value;
		}
	}

	public string tooltip
	{
		get
		{
			return toolTip;
		}
		set
		{
			toolTip = value;
		}
	}

	public string showname
	{
		get
		{
			return showName;
		}
		set
		{
			showName = value;
		}
	}

	public string Unit
	{
		get
		{
			return unit;
		}
		set
		{
			unit = value;
		}
	}

	public bool visible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	public bool enable
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}
}
internal sealed class ScaleCache
{
	/// <summary>
	/// Stays 0 until CacheScale runs.
	/// </summary>
	public static float cachedScaleX = 0f;

	public static float cachedScaleY = 0f;

	/// <summary>
	/// Held only around the Add in AddEntryLocked.
	/// </summary>
	public static readonly object syncRoot = new object();

	/// <summary>
	/// Copies the support cosine into cachedScaleX and the overhang cosine into cachedScaleY
	/// without taking syncRoot.
	/// </summary>
	public static void CacheScale()
	{
		cachedScaleX = AppSettings.GetSupportCosine();
		cachedScaleY = AppSettings.GetOverhangCosine();
	}

	/// <summary>
	/// A null entry, a set AppHost.RunsInConsole flag, or a null anywhere on the way to PendingBitmaps drops the entry
	/// silently. The checks run outside the lock, and only the Add itself is serialised on
	/// syncRoot.
	/// </summary>
	public static void AddEntryLocked(ILifecycle entry)
	{
		if (entry == null)
		{
			return;
		}
		if (AppHost.RunsInConsole)
		{
			return;
		}
		if (AppHost.ajpy() == null)
		{
			return;
		}
		if (AppHost.ajpy().pdd == null)
		{
			return;
		}
		if (AppHost.ajpy().pdd.aabf == null)
		{
			return;
		}
		lock (syncRoot)
		{
			AppHost.ajpy().pdd.aabf.Add(entry);
		}
	}

	/// <summary>
	/// Sends each entry through AddEntryLocked in turn, so the lock is taken per entry and other
	/// threads may add between them. A null entries argument throws when the loop starts.
	/// </summary>
	public static void AddEntries(IEnumerable<ILifecycle> entries)
	{
		foreach (ILifecycle item in entries)
		{
			AddEntryLocked(item);
		}
	}

	public static void Initialize()
	{
	}

	public static void Shutdown()
	{
	}
}

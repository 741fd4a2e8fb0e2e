/*
 * Declares the setting enums for printing, slicing, supports, placement, export, units, language
 * and G-code line endings. Most members carry a PropertyInfoAttribute whose first argument is a
 * text key, and some also name a type, pairing a choice with a class. No member sets an explicit
 * value, so each takes its position from 0 and the first member is the default. Inserting or
 * reordering members changes the numbers that any numeric serialization writes.
 */
namespace FCore.pelleria
{

	#region — Printer / Layer Types —

	/// <summary>
	/// Describes the physical printing technology of the printer.
	/// </summary>
	[global::System.Serializable]
	public enum MachineType
	{
		/// <summary>
		/// DLP is value 0 and so the default. DLPSLA is its own member with value 3, not a
		/// combination of DLP and SLA, since the enum has no Flags attribute.
		/// </summary>
		[PropertyInfoAttribute("DLPLCDPrinter")]
		DLP,
		[PropertyInfoAttribute("SLAPrinter")]
		SLA,
		[PropertyInfoAttribute("InkjetPrinter")]
		Inkjet,
		[PropertyInfoAttribute("DLP_SLA_combination")]
		DLPSLA
	}

	/// <summary>
	/// Strategy for computing the layer thickness of each slice.
	/// </summary>
	[global::System.Serializable]
	public enum FLayerMode
	{
		[PropertyInfoAttribute("SingleLayerThickness")]
		SingleLayerThickness,
		[PropertyInfoAttribute("AdaptiveOnSurfaceAngle")]
		AdaptiveOnSurfaceAngle,
		[PropertyInfoAttribute("Formula")]
		Formula,
		[PropertyInfoAttribute("DataTable")]
		DataTable
	}

	#endregion

	#region — Exposure Settings —

	[global::System.Serializable]
	public enum AdaptiveLayerExposureType
	{
		/// <summary>
		/// None is value 0, so an unset exposure type reads as None.
		/// </summary>
		[PropertyInfoAttribute("ExposureTypeNone")]
		None,
		[PropertyInfoAttribute("ExposureTypeLinearInterpolation")]
		Linear,
		[PropertyInfoAttribute("ExposureTypeExponential")]
		Exponential
	}

	#endregion

	#region — Scan / Anti-Aliasing —

	[global::System.Serializable]
	public enum AntiAliasing
	{
		/// <summary>
		/// Member names and display keys differ: four carries the Default key, while off is value 0
		/// and is what default(AntiAliasing) gives.
		/// </summary>
		[PropertyInfoAttribute("Off")]
		off,
		[PropertyInfoAttribute("Low")]
		two,
		[PropertyInfoAttribute("Default")]
		four,
		[PropertyInfoAttribute("High")]
		eight
	}

	[global::System.Serializable]
	public enum SliceClippingOption
	{
		/// <summary>
		/// IgnorePartsPartiallyOutside is value 0, so an unset option reads as it rather than as
		/// either clipping choice.
		/// </summary>
		[PropertyInfoAttribute("IgnorePartsPartiallyOutside")]
		IgnorePartsPartiallyOutside,
		[PropertyInfoAttribute("IgnorePartsFullyOutside")]
		IgnorePartsFullyOutside,
		[PropertyInfoAttribute("ClipPartsOnPlatformBorder")]
		ClipPartsOnPlatformBorder,
		[PropertyInfoAttribute("ClipPartsOnDeadZoneBorder")]
		ClipPartsOnDeadZoneBorder
	}

	#endregion

	#region — Orientation / Placement —

	[global::System.Serializable]
	public enum PointPlacement
	{
		/// <summary>
		/// Keys share the SupportAnalyseStrategy prefix. CreasesAndSurfaces is value 0 and the
		/// default.
		/// </summary>
		[PropertyInfoAttribute("SupportAnalyseStrategyCreasesSurfaces")]
		CreasesAndSurfaces,
		[PropertyInfoAttribute("SupportAnalyseStrategyCreases")]
		CreasesOnly,
		[PropertyInfoAttribute("SupportAnalyseStrategySurfaces")]
		SurfacesOnly,
	}

	[global::System.Serializable]
	public enum PointSampling
	{
		/// <summary>
		/// Only Random and Grid carry a PropertyInfoAttribute. A reflection lookup of that
		/// attribute on Hexagonal, Circle, Skeleton or ContourOffsets returns no key.
		/// </summary>
		[PropertyInfoAttribute("SupportSurfaceSamplingRandom")]
		Random,
		[PropertyInfoAttribute("SupportSurfaceSamplingGrid")]
		Grid,
		Hexagonal,
		Circle,
		Skeleton,
		ContourOffsets,
	}

	#endregion

	#region — Platform / File Type / Exporting —

	/// <summary>
	/// Identifier for the operating system platform.
	/// </summary>
	[global::System.Serializable]
	internal enum FPlatform
	{
		/// <summary>
		/// Each member pairs a Category attribute holding a .NET runtime identifier with a display
		/// key. WindowsAvalonia uses win7-x64, Mac uses osx-arm64 and MacIntel uses osx-x64.
		/// </summary>
		[System.ComponentModel.Category("unknown")]
		[PropertyInfoAttribute("Unknown")]
		Unknown,

		[System.ComponentModel.Category("win-x64")]
		[PropertyInfoAttribute("Windows classic")]
		Windows,

		[System.ComponentModel.Category("win7-x64")]
		[PropertyInfoAttribute("Windows modern UI (beta)")]
		WindowsAvalonia,

		[System.ComponentModel.Category("linux-x64")]
		[PropertyInfoAttribute("Linux")]
		Linux,

		[System.ComponentModel.Category("osx-arm64")]
		[PropertyInfoAttribute("Mac")]
		Mac,

		[System.ComponentModel.Category("osx-x64")]
		[PropertyInfoAttribute("Mac Intel")]
		MacIntel
	};

	/// <summary>
	/// Defines the identifier assigned to each exportable file type.
	/// </summary>
	[global::System.Serializable]
	public enum MachineExportFileType
	{
		/// <summary>
		/// There are twenty members, JobXml through Unknow, valued 0 to 19. JobXml is the default,
		/// and Unknow sits last with the key Unknow, spelled as declared.
		/// </summary>
		[PropertyInfoAttribute("JobXmlFile")] JobXml,
		[PropertyInfoAttribute("PrintProfileXml")] MachineAndPrintProfileXml,
		[PropertyInfoAttribute("PreviewPng")] PreviewPng,
		[PropertyInfoAttribute("TextFile")] TextFile,
		[PropertyInfoAttribute("LightMask")] LightMask,
		[PropertyInfoAttribute("MachineXml")] MachineXml,
		[PropertyInfoAttribute("TopViewWithNames")] TopViewWithNames,
		[PropertyInfoAttribute("PartStls")] PartStls,
		[PropertyInfoAttribute("SliceLog")] SliceLog,
		[PropertyInfoAttribute("SlicePartsLog")] SlicePartsLog,
		[PropertyInfoAttribute("FrontView")] FrontView,
		[PropertyInfoAttribute("LeftView")] LeftView,
		[PropertyInfoAttribute("RightView")] RightView,
		[PropertyInfoAttribute("BackView")] BackView,
		[PropertyInfoAttribute("TopView")] TopView,
		[PropertyInfoAttribute("BottomView")] BottomView,
		[PropertyInfoAttribute("PrintProfileJson")] PrintProfileJson,
		[PropertyInfoAttribute("MachineJson")] MachineJson,
		[PropertyInfoAttribute("JobJson")] JobJson,
		[PropertyInfoAttribute("Unknow")] Unknow,
	}

	[global::System.Serializable]
	public enum FUnit
	{
		/// <summary>
		/// Micro_inches is the only member whose name differs from its key, Microinches.
		/// Millimeters is value 0 and the default unit.
		/// </summary>
		[PropertyInfoAttribute("Millimeters")]
		Millimeters,
		[PropertyInfoAttribute("Micrometers")]
		Micrometers,
		[PropertyInfoAttribute("Nanometers")]
		Nanometers,
		[PropertyInfoAttribute("Meters")]
		Meters,
		[PropertyInfoAttribute("Centimeters")]
		Centimeters,
		[PropertyInfoAttribute("Inches")]
		Inches,
		[PropertyInfoAttribute("Microinches")]
		Micro_inches,
		[PropertyInfoAttribute("Feet")]
		Feet,
		[PropertyInfoAttribute("Yards")]
		Yards
	}
	[global::System.Serializable]
	public enum FPeriod
	{
		[PropertyInfoAttribute("Daily")]
		Daily,
		[PropertyInfoAttribute("Weekly")]
		Weekly,
		[PropertyInfoAttribute("Monthly")]
		Monthly
	}

	#endregion

	#region — Language / Localization —

	/// <summary>
	/// Application UI language setting.
	/// </summary>
	[global::System.Serializable]
	public enum FCulture
	{
		/// <summary>
		/// Member names are culture tags with an underscore in place of the hyphen, such as zh_TW
		/// for zh-TW. de_DE is value 0 and so the default language.
		/// </summary>
		[PropertyInfoAttribute("German")] de_DE,
		[PropertyInfoAttribute("English")] en_GB,
		[PropertyInfoAttribute("Spanish")] es_ES,
		[PropertyInfoAttribute("Chinese (Simplified, PRC)")] zh_CN,
		[PropertyInfoAttribute("Dutch")] nl_NL,
		[PropertyInfoAttribute("Korean")] ko_KR,
		[PropertyInfoAttribute("Turkish")] tr_TR,
		[PropertyInfoAttribute("Japanese")] ja_JP,
		[PropertyInfoAttribute("Russian")] ru_RU,
		[PropertyInfoAttribute("Chinese (Traditional)")] zh_TW,
		[PropertyInfoAttribute("French")] fr_FR,
		[PropertyInfoAttribute("Czech")] cs_CZ,
		[PropertyInfoAttribute("Polish")] pl_PL,
	}

	#endregion

	#region — G-Code / CNC Output —

	[global::System.Serializable]
	public enum FEndOfLineChar
	{
		/// <summary>
		/// The first three members match GCodeEndOfLineChar in order, so CRLF, LF and CR hold 0, 1
		/// and 2 in both enums. None and Space, at 3 and 4, have no counterpart there.
		/// </summary>
		[PropertyInfoAttribute("CarriageReturnAndLineFeed")] CRLF,
		[PropertyInfoAttribute("LineFeed")] LF,
		[PropertyInfoAttribute("CarriageReturn")] CR,
		[PropertyInfoAttribute("None")] None,
		[PropertyInfoAttribute("Space")] Space
	};

	#endregion

	#region — Support Structure —

	[global::System.Serializable]
	public enum InkjetSupportShape
	{
		/// <summary>
		/// None is value 0, so an unset shape reads as None.
		/// </summary>
		[PropertyInfoAttribute("None")]
		None,
		[PropertyInfoAttribute("Honeycomb")]
		Honeycomb,
		[PropertyInfoAttribute("Square")]
		Square
	};

	[global::System.Serializable]
	public enum InkjetType
	{
		[PropertyInfoAttribute("None")]
		None,
		[PropertyInfoAttribute("CircularInkjet")]
		Circular,
		[PropertyInfoAttribute("RectangularInkjet")]
		Rectangular
	}

	/// <summary>
	/// This enum and the four after it are internal and, unlike the enums above, carry no
	/// Serializable attribute.
	/// </summary>
	internal enum ArrayPlaceSupportType
	{
		/// <summary>
		/// Each attribute passes a key, null and a type as positional arguments. CrossSupport is
		/// paired with PolygonSample.
		/// </summary>
		[PropertyInfoAttribute("SupportBasic", null, typeof(BasicSupportGenerator))]
		BasicSupport,
		[PropertyInfoAttribute("SupportSingle", null, typeof(SingleSupportGenerator))]
		SingleSupport,
		[PropertyInfoAttribute("SupportLattice", null, typeof(LatticeSupportGenerator))]
		LatticeSupport,
		[PropertyInfoAttribute("SupportTree", null, typeof(TreeSupportGenerator))]
		TreeSupport,
		[PropertyInfoAttribute("CrossSupport", null, typeof(PolygonSample))]
		CrossSupport,
		[PropertyInfoAttribute("SelectedSupports", null, typeof(SelectedSupportGenerator))]
		SelectedSupport,
	}

	internal enum ArrayPlaceSupportDirection
	{
		/// <summary>
		/// The paired classes do not follow the member names: Circle maps to DefaultSupportSetup
		/// and Arc3Point to ArcMarkersSample.
		/// </summary>
		[PropertyInfoAttribute("PolyLine", null, typeof(LineSupportPlacer))]
		Line,
		[PropertyInfoAttribute("Circle", null, typeof(DefaultSupportSetup))]
		Circle,
		[PropertyInfoAttribute("Surface", null, typeof(SurfaceSupportPlacer))]
		Surface,
		[PropertyInfoAttribute("Arc3Point", null, typeof(ArcMarkersSample))]
		Arc3Point,
		[PropertyInfoAttribute("CriticalSurface", null, typeof(CriticalSurfaceSupportPlacer))]
		CriticalSurface,
	}

	internal enum PlaneDirection
	{
		/// <summary>
		/// Custom, value 3, carries the CustomNormalXYZ key. X is value 0 and the default.
		/// </summary>
		[PropertyInfoAttribute("XAxis")]
		X,
		[PropertyInfoAttribute("YAxis")]
		Y,
		[PropertyInfoAttribute("ZAxis")]
		Z,
		[PropertyInfoAttribute("CustomNormalXYZ")]
		Custom,
	}
	#endregion

	internal enum NestOrigin
	{
		/// <summary>
		/// Center is value 0 and the default origin. The corner names order their words
		/// differently, as in LeftBottom and RightTop.
		/// </summary>
		[PropertyInfoAttribute("Center")]
		Center,
		[PropertyInfoAttribute("LeftBottom")]
		LeftBottom,
		[PropertyInfoAttribute("BottomRight")]
		BottomRight,
		[PropertyInfoAttribute("TopLeft")]
		TopLeft,
		[PropertyInfoAttribute("RightTop")]
		RightTop,
	}

internal enum AutoOrientateOptimization
{
		/// <summary>
		/// None is value 3, not 0, so an unset value reads as Surface. Several keys differ from the
		/// names; for example, Speed carries MinimumBuildTime.
		/// </summary>
		[PropertyInfoAttribute("MinimumCriticalSurface")]
		Surface,
		[PropertyInfoAttribute("MinimumBuildTime")]
		Speed,
		[PropertyInfoAttribute("MaximumAmountOfObjectsToPrint")]
		MaximumObjects,
		[PropertyInfoAttribute("None")]
		None,
		[PropertyInfoAttribute("LargestFlatSurface")]
		LargestFlatSurface,
		[PropertyInfoAttribute("MinimizeIslandCount")]
		MinimizeIslandCount,
		[PropertyInfoAttribute("MinimizeUnsupportedVolume")]
		MinimizeUnsupportedVolume
	}

	[global::System.Serializable]
public enum SliceDiskCacheMode
{
		/// <summary>
		/// Automatic is value 0 and the default. None is 1 and Always is 2.
		/// </summary>
		[PropertyInfoAttribute("Automatic")]
		Automatic,
		[PropertyInfoAttribute("None")]
		None,
		[PropertyInfoAttribute("Always")]
		Always
	}

	[System.Serializable]
	public enum CurveOffsetType
	{
		/// <summary>
		/// Squared is value 0 and the default. The first two keys add Off to the name, giving
		/// SquaredOff and RoundedOff.
		/// </summary>
		[PropertyInfoAttribute("SquaredOff")] Squared,
		[PropertyInfoAttribute("RoundedOff")] Rounded,
		[PropertyInfoAttribute("Miter")] Miter
	}
}

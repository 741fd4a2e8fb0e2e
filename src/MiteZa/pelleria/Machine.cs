/*
 * Holds the whole configuration of one printer as one XML-serializable record. It covers platform
 * size and pixel grid, dead zone margins, export origin, slice output and G-code templates, upload
 * and external-program settings, inkjet parameters and per-tab rights levels. It also owns the
 * lists of print profiles, support profiles, export files, custom values and nest areas. The typed
 * constructor fills type-specific defaults and then seeds one support profile and one print
 * profile. CloneMachine and AssignOwnerIds keep those children keyed to the owning Id, and
 * PrepareForSave moves inline base64 payloads into files before persisting. The geometry helpers
 * treat the platform as a rectangle centred on zero, shrunk by the dead zone margins when that
 * section is on, and the SkiaSharp helpers draw thumbnails and a labelled platform preview.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using SkiaSharp;
using MiteZa.fjobV2.machineexportfiles.gcode_zaxis;
using MiteZa.pelleria.public_objects;
using NestArea = FCore.pelleria.public_objects.NestArea;
using MiteZa.fui.Configuration.Panels;

namespace MiteZa.pelleria;

/// <summary>
/// Sealed and marked Serializable. Every property in the class is a plain get/set wrapper over its
/// backing field, with no checks in the setters. ExportXml builds an XmlSerializer over this type,
/// which needs the public parameterless constructor and the public read-write properties. Range and
/// enum checks happen only in Validate, so a value written through a setter is stored exactly as
/// given.
/// </summary>
[Serializable]
[LocalizedName("Machine")]
public sealed class Machine : IExtraVariableProvider, IThumbnailProvider
{
	/// <summary>
	/// Print profiles owned by this machine. Each profile carries a PMachineId that AssignOwnerIds
	/// rewrites. EnsureProfiles re-adds one profile whenever the list is null or empty.
	/// </summary>
	private List<PrintProfile> _printProfiles;

	/// <summary>
	/// Extra output files written next to the slice job. Each entry carries an FMachineId owner
	/// key, and Validate rejects any entry whose FTypeId is not a declared MachineExportFileType.
	/// </summary>
	private List<MachineExportFile> _exportFiles;

	/// <summary>
	/// Support profiles used for auto supporting. Each profile stores the owner in SMachineId, and
	/// the typed constructor adds one built from the final Id.
	/// </summary>
	private List<SupportProfile> _supportProfiles;

	/// <summary>
	/// Per-machine custom values keyed by VMachineId. AssignOwnerIds tolerates this list being
	/// null, which can happen after deserialization when the element is absent.
	/// </summary>
	private List<MachineCustomValues> _customValues;

	/// <summary>
	/// Defaults to 1 for every instance, including deserialized ones, because field initializers
	/// run before the serializer assigns properties.
	/// </summary>
	private int _materialCount = 1;

	/// <summary>
	/// NestArea is aliased to a type from another namespace. AssignOwnerIds replaces these entries
	/// with clones rather than editing them in place.
	/// </summary>
	private List<NestArea> _nestAreas;

	private string _userRemarks;

	private string _versionHistory;

	/// <summary>
	/// At most one machine in the settings list is meant to carry this flag; SetAsDefault clears it
	/// on the others. DisplayName and RenderImage both react to it.
	/// </summary>
	private bool _default;

	/// <summary>
	/// Identity of the machine and the owner key written into every child list. It stays Guid.Empty
	/// for the parameterless constructor until deserialization fills it. CloneMachine and
	/// AssignOwnerIds replace it.
	/// </summary>
	private Guid _id;

	/// <summary>
	/// Assigned a fresh Guid once in the typed constructor. CloneMachine keeps it, because
	/// MemberwiseClone copies it and only Id is replaced afterwards.
	/// </summary>
	private Guid _typeId;

	/// <summary>
	/// Short text drawn on the thumbnail when RenderImage is asked for a badge and no update label
	/// takes its place.
	/// </summary>
	private string _badge;

	private Guid _userId;

	/// <summary>
	/// PrepareForSave strips the millisecond part from this value before the machine is stored.
	/// </summary>
	private DateTime _lastUpdated;

	/// <summary>
	/// The Section* flags decide which configuration panels are shown. SectionPlatformSize,
	/// SectionSliceSetup and SectionPlatform3DFile start as true; the rest start false until the
	/// typed constructor sets them.
	/// </summary>
	private bool _sectionGCode;

	private bool _sectionSlaCoordinateCorrection;

	/// <summary>
	/// The dead zone margins only take part in the geometry helpers when this flag is on; several
	/// helpers read it from SceneState.GetMachine() instead of from this instance.
	/// </summary>
	private bool _sectionDeadZone;

	private bool _sectionPrinterOrigin;

	private bool _sectionZipOutput;

	private bool _sectionOtherFilesOutput;

	private bool _sectionExternalProgram;

	private bool _sectionNanoDLP;

	private bool _sectionStlLinkExport;

	private bool _sectionLightMask;

	private bool _sectionBuildProperties;

	private bool _sectionPlatformSize = true;

	private bool _sectionSliceSetup = true;

	private bool _sectionPlatform3DFile = true;

	private bool _archived;

	private bool _active;

	private string _name;

	/// <summary>
	/// Drives both the default-value branch taken by the typed constructor and the icon that
	/// CreateDefaultImage picks.
	/// </summary>
	private MachineType _type;

	/// <summary>
	/// PNG bytes of the machine picture. RenderImage decodes these when present and otherwise falls
	/// back to CreateDefaultImage.
	/// </summary>
	private byte[] _image;

	/// <summary>
	/// Platform size in millimetres. X and Y are full widths centred on zero, so a SizeX of 96
	/// spans -48 to 48 in the geometry helpers.
	/// </summary>
	private float _sizeX;

	private float _sizeY;

	private float _sizeZ;

	/// <summary>
	/// Raw bytes of the platform mesh. PrepareForSave sets this to null once the mesh has been
	/// written to the data folder.
	/// </summary>
	private byte[] _platformStl;

	/// <summary>
	/// Initialised from the string table lookup for every instance before any deserialized value
	/// replaces it.
	/// </summary>
	private string _platformStlColor = EncodedStringTable.LookupString(-2032505798);

	/// <summary>
	/// File name relative to the data folder. GetPlatformStlPath joins it onto that folder, and
	/// GenerateInkjetSupports sets it to a name built from Id.
	/// </summary>
	private string _platformStlFileName;

	/// <summary>
	/// Inline mesh payload. When both this and PlatformStlFileName are non-empty, PrepareForSave
	/// decodes it, writes it to the file and clears it.
	/// </summary>
	private string _platformStlBase64;

	private bool _platformDraw = true;

	private bool _platformAutoCenter = true;

	/// <summary>
	/// Works as a pair with LightMaskServer. PrepareForSave only turns the payload into a mask file
	/// when both strings are non-empty, then clears both.
	/// </summary>
	private string _maskImageBase64;

	private string _lightMaskServer;

	/// <summary>
	/// Margins in millimetres measured inward from each platform edge. For example, a DeadzoneXmin
	/// of 2 on a 96 mm platform moves the usable minimum X from -48 to -46.
	/// </summary>
	private float _deadzoneXmin;

	private float _deadzoneXmax;

	private float _deadzoneYmin;

	private float _deadzoneYmax;

	/// <summary>
	/// Pixel grid of the projected image. GetPixelSize and GetPixelsPerInch divide by these values,
	/// and float division by zero yields an infinite or NaN value rather than an exception.
	/// </summary>
	private int _pixelsX;

	private int _pixelsY;

	/// <summary>
	/// Every branch of the typed constructor sets this to 0.
	/// </summary>
	private int _pixelsSwath;

	/// <summary>
	/// Export origin in millimetres. The SLA defaults of -65 and -65 on a 130 mm platform equal
	/// -SizeX/2 and -SizeY/2, which is the minimum corner. RenderBucketSlice draws the axis cross
	/// at this point.
	/// </summary>
	private float _originX;

	private float _originY;

	private string _platformLabelXmin;

	private string _platformLabelXmax;

	private string _platformLabelYmin;

	private string _platformLabelYmax;

	/// <summary>
	/// Switches the 3D platform between the four custom label strings above and the built-in
	/// labels.
	/// </summary>
	private bool _platformUseCustomLabels;

	private bool _sectionPlatformLabels;

	/// <summary>
	/// Validate accepts this value only if it is a declared SliceFormat and also listed in
	/// ColorPalette.SupportedSliceFormats.
	/// </summary>
	private SliceFormat _sliceFormatId;

	/// <summary>
	/// Filename macro for each slice file and for the job folder; the typed constructor takes both
	/// from the string table.
	/// </summary>
	private string _sliceFileName;

	private string _sliceJobName;

	private bool _zip;

	private string _zipExtension;

	private bool _deleteFolderAfterZip;

	private bool _gCodeExportForDlp;

	private string _gcodeFilename;

	/// <summary>
	/// The start, per-layer and end templates hold multi-line text. The typed constructor joins the
	/// lines with Environment.NewLine, independent of GCodeLineEnding.
	/// </summary>
	private string _gCodeStart;

	private string _gCodeLayer;

	private string _gCodeEnd;

	/// <summary>
	/// Validate rejects values that are not declared in GCodeEndOfLineChar.
	/// </summary>
	private GCodeEndOfLineChar _gCodeLineEnding;

	private string _gCodeLineFormat;

	private bool _slaCoordinateCorrection;

	/// <summary>
	/// Multi-line correction tables for the SLA output. The SLA branch of the typed constructor
	/// builds each of them from twelve lines.
	/// </summary>
	private string _slaCoordinateCorrectionX;

	private string _slaCoordinateCorrectionY;

	private bool _externalProgram;

	private bool _externalProgramSurpressQuestionToOpen;

	private string _externalProgramPath;

	private string _externalProgramName;

	private string _externalProgramArguments;

	private bool _nanoDLP;

	private string _nanoDLPIPAddress;

	private string _stlLinkPath;

	private StlLinkTyp _stlLinkFileType;

	/// <summary>
	/// Default ports used for UDP upload: 49000 on this side and 3000 on the machine side.
	/// </summary>
	private int _udpServerPort = 49000;

	private int _udpClientPort = 3000;

	private bool _udpUploadStartAfterSlicing;

	private bool _sectionUdpUpload;

	private bool _sectionHttpUpload;

	private string _httpUploadUrl;

	private string _httpUploadParamName;

	private string _httpUploadParamFileName;

	private bool _httpUploadStartAfterSlicing;

	private bool _sectionDeviceConnector = true;

	private FDeviceConnectorType _deviceConnectorType;

	private bool _deviceConnectorStartAfterSlicing;

	private bool _deviceConnectorShowInToolPane;

	private string _deviceConnectorMachineAddress;

	private string _deviceConnectorParam1;

	private string _deviceConnectorParam2;

	private string _deviceConnectorParam3;

	private string _deviceConnectorParam4;

	private bool _lightMaskActivated;

	private bool _lightMaskCustom;

	private string _lightMaskCustomPath;

	/// <summary>
	/// Size of the light mask measurement grid. The defaults are 8 by 6 for the DLP and inkjet
	/// branches and 8 by 8 for SLA.
	/// </summary>
	private int _lightMaskPointsX;

	private int _lightMaskPointsY;

	private string _lightMaskValuesMm;

	/// <summary>
	/// The mask values are kept as text, in millimetres and in bytes, and the typed constructor
	/// starts both as empty strings.
	/// </summary>
	private string _lightMaskValuesBytes;

	private bool _settingAntiAliasing3D;

	private bool _settingNonLinearFilter = true;

	private bool _sectionLayerThickness = true;

	private bool _sectionOtherPrintParameters = true;

	private bool _sectionMovementExposureDlp = true;

	private bool _sectionMovementExposureSla = true;

	private bool _settingShrinkageScaling;

	private bool _settingZBleedCorrection;

	private bool _settingXYCorrection;

	private bool _settingAntiAliasing;

	private bool _settingPixelDimming;

	private bool _settingCurveReduction;

	private bool _settingCustomSettings;

	private string _whiteLabelEnum;

	private bool _flipX;

	private bool _flipY;

	private bool _forceCpuSlicing;

	private string _integrationGuide;

	private bool _diamondShapePixelSlices;

	/// <summary>
	/// Obsolete, but still stored and serialized. The typed constructor sets it to 30, and the
	/// inkjet branch raises it to 89.
	/// </summary>
	private float _criticalBuildAngle;

	private float _buildTableDistanceLow;

	private float _buildTableDistanceHigh;

	private int _requiredMaterialMl;

	private string _password;

	private bool _passwordAll;

	private string _passwordProtectedTabs;

	/// <summary>
	/// Comma-separated PrintProfileCommand names hidden from the print profile toolbar, parsed by
	/// GetPrintProfileCommands. The next field plays the same role for support profiles.
	/// </summary>
	private string _buttonsPrintProfileRemoved;

	private string _buttonsSupportProfileRemoved;

	private string _moreInformationUrl;

	private InkjetType _inkjetMachineType;

	/// <summary>
	/// The inkjet fields below start with fixed defaults, for example 1 swath of 65.024 mm driven
	/// by 2560 nozzles. The typed constructor does not change them.
	/// </summary>
	private float _inkjetCircularInnerRadiusMm = 300f;

	private bool _inkjetCircularOutputPng = true;

	private int _nrOfSwaths = 1;

	private float _swathWidth = 65.024f;

	private int _swathNozzleCount = 2560;

	private bool _inkjetAddSupport = true;

	private bool _inkjetAddSupportInPixelPostProcessor = true;

	private float _inkjetSupportOffset = 0.05f;

	private InkjetSupportShape _inkjetSupportShape = InkjetSupportShape.Honeycomb;

	private float _inkjetSupportHoleSize = 0.3f;

	private float _inkjetSupportWallThickness = 0.1f;

	private int _inkjetSupportConeLayers = 20;

	private int _inkjetSupportBottomLayers = 20;

	/// <summary>
	/// The default colour values are 0 for background, 255 for model and 127 for support.
	/// </summary>
	private int _inkjetBgColor;

	private int _inkjetModelColor = 255;

	private int _inkjetSupportColor = 127;

	private bool _inkjetBucketEnabled = true;

	private float _inkjetBucketSupportWallWidthMm = 1f;

	private float _inkjetBucketModelWallWidthMm = 1f;

	private float _inkjetBucketWidthMm = 10f;

	/// <summary>
	/// Bucket layout defaults: 8 buckets, each 10 mm wide, with 1 mm padding in both directions and
	/// 1 mm walls, placed on the right.
	/// </summary>
	private int _inkjetBucketCount = 8;

	private float _inkjetBucketPaddingXDir = 1f;

	private float _inkjetBucketPaddingYDir = 1f;

	private bool _inkjetBucketOnRight = true;

	private string _fileEncryptionKey;

	/// <summary>
	/// Rights level per configuration tab. The typed constructor sets each one to 1 and then sets
	/// the tabs that do not apply to the machine type to 3.
	/// </summary>
	private int _mRightsGeneralProperties;

	private int _mRightsLayerThickness;

	private int _mRightsOtherPrintParameters;

	private int _mRightsDlp;

	private int _mRightsSla;

	private int _mRightsZBleedCorrection;

	private int _mRightsShrinkageCorrection;

	private int _mRightsAntiAliasing;

	private int _mRightsXYCorrection;

	private int _mRightsCurveReduction;

	private int _mRightsPixelDimming;

	private int _mRightsAntiAliasing3D;

	private int _mRightsNonLinearFilter;

	private int _mRightsCustomSettings;

	/// <summary>
	/// Display strings for density, price unit, currency, price formula and overlay text. The typed
	/// constructor fills the first three from the string table.
	/// </summary>
	private string _displayDensity;

	private string _displayPricePer;

	private string _displayCurrency;

	private string _displayPriceFormula;

	private string _display3DOverlayText;

	private bool _display3DOverlay;

	private string _selectedPartsTemplate;

	/// <summary>
	/// Lowercase property names such as printprofiles become the XML element names, because
	/// XmlSerializer uses the property name when no element attribute is given.
	/// </summary>
	[ItemName]
	public List<PrintProfile> printprofiles
	{
		get
		{
			return _printProfiles;
		}
		set
		{
			_printProfiles = value;
		}
	}

	[ToolbarHint("Other export files", CommandCategory.MachineSliceSetup, " \r\nTo make this software more flexible we've added the option to add other file formats to the output. The button 'available variables' will show you a number of variables available that you can use in text based files. You can choose from:\r\n<ul>\r\n<li>Preview images in PNG format</li>\r\n<li>Job xml file containing information about the print job</li>\r\n<li>Print profile settings as xml</li>\r\n<li>Machine settings as xml</li>\r\n<li>Light mask applied for DLP machines as PNG</li>\r\n<li>Text file (with any extension) with parameters</li>\r\n<li>Top view of the build platform</li>\r\n</ul>\r\n")]
	public List<MachineExportFile> exportfiles
	{
		get
		{
			return _exportFiles;
		}
		set
		{
			_exportFiles = value;
		}
	}

	[ToolbarHint("Support profiles", CommandCategory.MachineSupportProfiles, " \r\nEach machine can have multiple support profiles. These profiles are used during auto supporting. \r\nYou can add a new profile with the 'plus' button, copy them, move them to another machine, make them default or edit them. \r\nDouble clicking on them will also lead you to the edit menu dialog. Below a description follows of the individual parameters of a support profile. \r\nYou can give each profile a name and change the image by clicking on it.\r\nFor more information on the support parameters please see the section 'support menu, basic/advanced generation. \r\n")]
	public List<SupportProfile> supportprofiles
	{
		get
		{
			return _supportProfiles;
		}
		set
		{
			_supportProfiles = value;
		}
	}

	/// <summary>
	/// Can hold null after deserialization. AssignOwnerIds checks for that, but CloneMachine
	/// iterates it directly.
	/// </summary>
	public List<MachineCustomValues> customvalues
	{
		get
		{
			return _customValues;
		}
		set
		{
			_customValues = value;
		}
	}

	/// <summary>
	/// Same null caveat as customvalues. AssignOwnerIds skips this list when it is null.
	/// </summary>
	public List<NestArea> nestareas
	{
		get
		{
			return _nestAreas;
		}
		set
		{
			_nestAreas = value;
		}
	}

	/// <summary>
	/// Starts at 1 from the field initializer; nothing in this class changes it.
	/// </summary>
	public int MaterialCount
	{
		get
		{
			return _materialCount;
		}
		set
		{
			_materialCount = value;
		}
	}

	public string UserRemarks
	{
		get
		{
			return _userRemarks;
		}
		set
		{
			_userRemarks = value;
		}
	}

	public string VersionHistory
	{
		get
		{
			return _versionHistory;
		}
		set
		{
			_versionHistory = value;
		}
	}

	/// <summary>
	/// Set through SetAsDefault so that the other machines in the settings list are cleared.
	/// </summary>
	public bool Default
	{
		get
		{
			return _default;
		}
		set
		{
			_default = value;
		}
	}

	/// <summary>
	/// The owner key written into every child list. Replacing it directly does not update the
	/// children; AssignOwnerIds does both.
	/// </summary>
	public Guid Id
	{
		get
		{
			return _id;
		}
		set
		{
			_id = value;
		}
	}

	public Guid TypeId
	{
		get
		{
			return _typeId;
		}
		set
		{
			_typeId = value;
		}
	}

	/// <summary>
	/// Drawn only when RenderImage is called with showBadge and SceneState reports no machine
	/// update.
	/// </summary>
	public string Badge
	{
		get
		{
			return _badge;
		}
		set
		{
			_badge = value;
		}
	}

	public Guid UserId
	{
		get
		{
			return _userId;
		}
		set
		{
			_userId = value;
		}
	}

	/// <summary>
	/// Local time from DateTime.Now in the typed constructor. PrepareForSave truncates it to whole
	/// seconds.
	/// </summary>
	public DateTime LastUpdated
	{
		get
		{
			return _lastUpdated;
		}
		set
		{
			_lastUpdated = value;
		}
	}

	public bool SectionGCode
	{
		get
		{
			return _sectionGCode;
		}
		set
		{
			_sectionGCode = value;
		}
	}

	public bool SectionSlaCoordinateCorrection
	{
		get
		{
			return _sectionSlaCoordinateCorrection;
		}
		set
		{
			_sectionSlaCoordinateCorrection = value;
		}
	}

	/// <summary>
	/// Several geometry helpers read this flag from the active machine in SceneState rather than
	/// from this instance, so on a non-active machine it only affects the helpers that check it
	/// directly.
	/// </summary>
	public bool SectionDeadZone
	{
		get
		{
			return _sectionDeadZone;
		}
		set
		{
			_sectionDeadZone = value;
		}
	}

	public bool SectionPrinterOrigin
	{
		get
		{
			return _sectionPrinterOrigin;
		}
		set
		{
			_sectionPrinterOrigin = value;
		}
	}

	public bool SectionZipOutput
	{
		get
		{
			return _sectionZipOutput;
		}
		set
		{
			_sectionZipOutput = value;
		}
	}

	public bool SectionOtherFilesOutput
	{
		get
		{
			return _sectionOtherFilesOutput;
		}
		set
		{
			_sectionOtherFilesOutput = value;
		}
	}

	public bool SectionExternalProgram
	{
		get
		{
			return _sectionExternalProgram;
		}
		set
		{
			_sectionExternalProgram = value;
		}
	}

	public bool SectionNanoDLP
	{
		get
		{
			return _sectionNanoDLP;
		}
		set
		{
			_sectionNanoDLP = value;
		}
	}

	public bool SectionStlLinkExport
	{
		get
		{
			return _sectionStlLinkExport;
		}
		set
		{
			_sectionStlLinkExport = value;
		}
	}

	public bool SectionLightMask
	{
		get
		{
			return _sectionLightMask;
		}
		set
		{
			_sectionLightMask = value;
		}
	}

	public bool SectionBuildProperties
	{
		get
		{
			return _sectionBuildProperties;
		}
		set
		{
			_sectionBuildProperties = value;
		}
	}

	public bool SectionPlatformSize
	{
		get
		{
			return _sectionPlatformSize;
		}
		set
		{
			_sectionPlatformSize = value;
		}
	}

	public bool SectionSliceSetup
	{
		get
		{
			return _sectionSliceSetup;
		}
		set
		{
			_sectionSliceSetup = value;
		}
	}

	public bool SectionPlatform3DFile
	{
		get
		{
			return _sectionPlatform3DFile;
		}
		set
		{
			_sectionPlatform3DFile = value;
		}
	}

	public bool Archived
	{
		get
		{
			return _archived;
		}
		set
		{
			_archived = value;
		}
	}

	public bool Active
	{
		get
		{
			return _active;
		}
		set
		{
			_active = value;
		}
	}

	[ItemName]
	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			_name = value;
		}
	}

	/// <summary>
	/// Changing Type after construction does not reapply the type-specific defaults or rights,
	/// because those are set only in the typed constructor.
	/// </summary>
	[ItemName]
	public MachineType Type
	{
		get
		{
			return _type;
		}
		set
		{
			_type = value;
		}
	}

	/// <summary>
	/// When this holds a 150-pixel PNG, as EncodePreviewPng produces, RenderImage at size 150
	/// returns the decoded bitmap without scaling.
	/// </summary>
	public byte[] Image
	{
		get
		{
			return _image;
		}
		set
		{
			_image = value;
		}
	}

	/// <summary>
	/// Full platform extents in millimetres. The geometry helpers halve X and Y to place the
	/// rectangle around zero.
	/// </summary>
	[ItemName]
	[ToolbarHint("Build platform", CommandCategory.MachineBuildPlatform, "The build platform specifies the size of your machine (XYZ) in millimeters. If you have a pixel based machine you will also see the size in pixels in each direction. On the right of the screen there is a preview image that shows you the exact sizes and resulting print resolution in micrometers.")]
	public float SizeX
	{
		get
		{
			return _sizeX;
		}
		set
		{
			_sizeX = value;
		}
	}

	[ItemName]
	public float SizeY
	{
		get
		{
			return _sizeY;
		}
		set
		{
			_sizeY = value;
		}
	}

	[ItemName]
	public float SizeZ
	{
		get
		{
			return _sizeZ;
		}
		set
		{
			_sizeZ = value;
		}
	}

	/// <summary>
	/// Cleared by PrepareForSave after the mesh is written to disk. From then on the mesh lives in
	/// the file named by PlatformStlFileName.
	/// </summary>
	[ToolbarHint("Build platform file", CommandCategory.MachineBuildPlatform, "With the build platform file option you have the option of loading a file to display your virtual build platform. \r\nYou can load .stl/.stlc/.obj files by selecting the pencil button. \r\n<br><br>\r\nIf you click 'generate' you are give the option to generate a platform yourself for quick experimentation. \r\nThis generates a build platform mesh with or without holes in it. \r\nIt could be used with the 'platform closure' command. \r\n")]
	public byte[] PlatformStl
	{
		get
		{
			return _platformStl;
		}
		set
		{
			_platformStl = value;
		}
	}

	public string PlatformStlColor
	{
		get
		{
			return _platformStlColor;
		}
		set
		{
			_platformStlColor = value;
		}
	}

	/// <summary>
	/// Must resolve to a path inside the data folder. PrepareForSave throws InvalidDataException
	/// before writing if it does not.
	/// </summary>
	public string PlatformStlFileName
	{
		get
		{
			return _platformStlFileName;
		}
		set
		{
			_platformStlFileName = value;
		}
	}

	/// <summary>
	/// Transient upload slot. PrepareForSave turns it into a file and then sets it to null.
	/// </summary>
	public string PlatformStlBase64
	{
		get
		{
			return _platformStlBase64;
		}
		set
		{
			_platformStlBase64 = value;
		}
	}

	public bool PlatformDraw
	{
		get
		{
			return _platformDraw;
		}
		set
		{
			_platformDraw = value;
		}
	}

	public bool PlatformAutoCenter
	{
		get
		{
			return _platformAutoCenter;
		}
		set
		{
			_platformAutoCenter = value;
		}
	}

	/// <summary>
	/// Both this and LightMaskServer must be non-empty for PrepareForSave to write the mask file
	/// and point LightMaskCustomPath at it.
	/// </summary>
	public string MaskImageBase64
	{
		get
		{
			return _maskImageBase64;
		}
		set
		{
			_maskImageBase64 = value;
		}
	}

	public string LightMaskServer
	{
		get
		{
			return _lightMaskServer;
		}
		set
		{
			_lightMaskServer = value;
		}
	}

	/// <summary>
	/// The four margins are subtracted inside the platform rectangle. They only take effect when
	/// the dead zone section is on, and IsDeadZoneSet counts only positive margins.
	/// </summary>
	[ItemName]
	[ToolbarHint("Dead zone", CommandCategory.MachineBuildPlatform, "If you would like to introduce some margin from the edges of your build platform you can introduce a dead zone. Enter the amount in mm from each side to have a grey border shown in the build platform. A warning will show if you move objects in the dead zone.")]
	public float DeadzoneXmin
	{
		get
		{
			return _deadzoneXmin;
		}
		set
		{
			_deadzoneXmin = value;
		}
	}

	[ItemName]
	public float DeadzoneXmax
	{
		get
		{
			return _deadzoneXmax;
		}
		set
		{
			_deadzoneXmax = value;
		}
	}

	[ItemName]
	public float DeadzoneYmin
	{
		get
		{
			return _deadzoneYmin;
		}
		set
		{
			_deadzoneYmin = value;
		}
	}

	[ItemName]
	public float DeadzoneYmax
	{
		get
		{
			return _deadzoneYmax;
		}
		set
		{
			_deadzoneYmax = value;
		}
	}

	/// <summary>
	/// With the DLP defaults of 96 mm over 1920 pixels, this gives a pixel size of 0.05 mm.
	/// </summary>
	[ItemName]
	public int PixelsX
	{
		get
		{
			return _pixelsX;
		}
		set
		{
			_pixelsX = value;
		}
	}

	[ItemName]
	public int PixelsY
	{
		get
		{
			return _pixelsY;
		}
		set
		{
			_pixelsY = value;
		}
	}

	public int PixelsSwath
	{
		get
		{
			return _pixelsSwath;
		}
		set
		{
			_pixelsSwath = value;
		}
	}

	/// <summary>
	/// Both at zero means the origin sits at the platform centre. RenderBucketSlice maps OriginX /
	/// SizeX onto the preview width.
	/// </summary>
	[ItemName]
	[ToolbarHint("Export origin", CommandCategory.MachineBuildPlatform, "The export origin is important when you are exporting files that have coordinates. This can be .stl files, but more probable vector based slices. It depends on your machine's implementation how it reads these files. You can quickly set it to each of the corners by clicking the icons with the red dots. Both values set to 0 means centered.")]
	public float OriginX
	{
		get
		{
			return _originX;
		}
		set
		{
			_originX = value;
		}
	}

	[ItemName]
	public float OriginY
	{
		get
		{
			return _originY;
		}
		set
		{
			_originY = value;
		}
	}

	[ToolbarHint("Platform labels", CommandCategory.MachineBuildPlatform, "With the custom platform labels you can override the default labels shown on the 3d build platform.\r\nYou could use this to indicate custom sides of your machine like the front or a wiper.")]
	public string PlatformLabelXmin
	{
		get
		{
			return _platformLabelXmin;
		}
		set
		{
			_platformLabelXmin = value;
		}
	}

	public string PlatformLabelXmax
	{
		get
		{
			return _platformLabelXmax;
		}
		set
		{
			_platformLabelXmax = value;
		}
	}

	public string PlatformLabelYmin
	{
		get
		{
			return _platformLabelYmin;
		}
		set
		{
			_platformLabelYmin = value;
		}
	}

	public string PlatformLabelYmax
	{
		get
		{
			return _platformLabelYmax;
		}
		set
		{
			_platformLabelYmax = value;
		}
	}

	public bool PlatformUseCustomLabels
	{
		get
		{
			return _platformUseCustomLabels;
		}
		set
		{
			_platformUseCustomLabels = value;
		}
	}

	public bool SectionPlatformLabels
	{
		get
		{
			return _sectionPlatformLabels;
		}
		set
		{
			_sectionPlatformLabels = value;
		}
	}

	/// <summary>
	/// Checked by Validate against the enum and against ColorPalette.SupportedSliceFormats.
	/// </summary>
	[ItemName]
	[ToolbarHint("Slice format", CommandCategory.MachineSliceSetup, " \r\nThe slice setup tab determines the output of the slicer. Depending on your machine type not all options describe below might be active. <br>\r\n<ul>\r\n<li>Job export format: this is the main format of your slice job. It machine dependent.</li>\r\n\r\n<li>Slice filename macro: this is the macro that is used to determine the filename for slice files.The available variables are: \r\n#slicenumber#,\r\n#slicenumber_no_zero#,\r\n#totalslices#,#sliceheight#,\r\n#xyresolution#,\r\n#firstpartname#,\r\n#date#,\r\n#whitepixelcount#,\r\n#zero_based_slicenumber#,\r\n#zero_based_slicenumber_no_zero# </li>\r\n\r\n<li>Print job folder name: the default foldername for a print job. The available variables are: \r\n#machine#,\r\n#date#,\r\n#sliceheight#,\r\n#xyresolution#,\r\n#firstpartname#</li>\r\n\r\n<li>Flip slices in X/Y direction: this flips the slices. Usually when printing bottom up you need to flip in only 1 direction, either X or Y.</li>\r\n\r\n</ul>\r\n")]
	public SliceFormat SliceFormatId
	{
		get
		{
			return _sliceFormatId;
		}
		set
		{
			_sliceFormatId = value;
		}
	}

	public string SliceFileName
	{
		get
		{
			return _sliceFileName;
		}
		set
		{
			_sliceFileName = value;
		}
	}

	public string SliceJobName
	{
		get
		{
			return _sliceJobName;
		}
		set
		{
			_sliceJobName = value;
		}
	}

	/// <summary>
	/// Zip output with a custom extension. The typed constructor starts Zip as false and
	/// DeleteFolderAfterZip as true.
	/// </summary>
	[ToolbarHint("Packaging", CommandCategory.MachineSliceSetup, " \r\nYou can choose to zip your slice output and give it any extension.\r\n")]
	public bool Zip
	{
		get
		{
			return _zip;
		}
		set
		{
			_zip = value;
		}
	}

	public string ZipExtension
	{
		get
		{
			return _zipExtension;
		}
		set
		{
			_zipExtension = value;
		}
	}

	public bool DeleteFolderAfterZip
	{
		get
		{
			return _deleteFolderAfterZip;
		}
		set
		{
			_deleteFolderAfterZip = value;
		}
	}

	/// <summary>
	/// The DLP branch of the typed constructor turns this on and the SLA branch turns it off.
	/// </summary>
	[ToolbarHint("GCode file", CommandCategory.MachineSliceSetup, " \r\nThe GCode file is a file that is generated to steer your machine's axes. \r\nIf you are using a DLP machine it can be used optionally depending on your machine. \r\nIf you are using an SLA machine it can be the main required input for your machine. \r\nClick the edit button to edit the gcode file. \r\nThere are 3 parts, a start, slice gcode and end. The slice GCode is what is being repeated each layer.\r\n<br><br>\r\nThe sla parameters are more limited and are visible in the SLA default machine's gcode. \r\nIn addition to the DLP machine you have the option to set the line format for each movement line. \r\nThere is a help button as well with extensive information in case you need this.\r\n<br/><br/>\r\n\r\n----------------- GCode Variables -----------------\r\n<br/><br/>\r\nThe following variables are parsed during slicing. <br/><br/>\r\nDistances: <br/>\r\n·\t$LayerThickness: the thickness of the layer in [mm] <br/>\r\n·\t$ZLiftDistance:  distance over which to move (slow) [mm] <br/>\r\n·\t$ZLiftDistanceBottom:  distance over which to move during bottom layers (slow) [mm]<br/><br/>\r\nDistances (extra) if using two stage movement:<br/>\r\n·\t$ZLiftDistanceFast: distance over which to move fast [mm] <br/>\r\n·\t$ZLiftDistanceRetractSlow: distance over which to retract slow [mm] <br/>\r\n·\t$ZLiftDistanceRetractFast: distance over which to retract fast [mm] <br/>\r\n·\t$ZLiftDistanceFastBottom: distance over which to move fast during bottom layers [mm] <br/>\r\n·\t$ZLiftDistanceRetractSlowBottom: distance over which to retract slow during bottom layers [mm] <br/>\r\n·\t$ZLiftDistanceRetractFastBottom: distance over which to retract fast during bottom layers [mm] <br/><br/>\r\n\r\nSpeeds:<br/>\r\n·\t$ZLiftSpeed: rate at which the Z axis moves [mm/min] <br/>\r\n·\t$ZLiftSpeedBottom (also $ZBottomSpeed): rate at which the Z axis moves for the bottom slices [mm/min] <br/>\r\n·\t$ZLiftSpeedRetract (also $ZRetractSpeed): how fast the z axis is retracting  [mm/min]<br/>\r\n·\t$ZLiftSpeedRetractBottom (also $ZRetractSpeedBottom): how fast the z axis is retracting during bottom layers  [mm/min] <br/><br/>\r\n\r\nSpeeds (extra) if using two stage movement: <br/>\r\n·\t$ZLiftSpeedFast: speed during the fast distance part [mm/min] <br/>\r\n·\t$ZLiftSpeedFastBottom: speed during the fast distance part [mm/min] <br/>\r\n·\t$ZLiftSpeedRetractFast: speed during the fast distance part of the bottom layers [mm/min] <br/>\r\n·\t$ZLiftSpeedRetractFastBottom: speed during the fast distance part of the bottom layers [mm/min] <br/><br/>\r\n\r\nExposure:<br/>\r\n·\t$ExTime: Total exposure time to display a layer. This is used in combination with the PROJECT special command. <br/>\r\n·\t$ExTimeBottom: exposure time during bottom layers <br/>\r\n·\t$BtmLyrs: number of bottom layers <br/>\r\n·\t$ZDir: The direction multiplier for the Z axis.  <br/>\r\n·\t$SliceNr: current slice number (0-$SliceCount) <br/>\r\n·\t$SliceCount: the total number of slices <br/>\r\n·\t$AutoDelay: calculates the total move time going up and down in ms. Use i.e. like \";DELAY$AutoDelay\"\" <br/>\r\n·\t$RestTimeAfterRetract / $OffTimeBetweenLayers: off time between layers in milliseconds, usually after retracting to let resin settle. <br/>\r\n·\t$RestTimeAfterRetractBottom / $OffTimeBetweenLayersBottom: off time between layers in milliseconds for bottom layers. <br/>\r\n·\t$RestTimeBeforeLift: resting time before lift for normal layers <br/>\r\n·\t$RestTimeBeforeLiftBottom: resting time before lift for bottom layers <br/>\r\n·\t$RestTimeAfterLift: resting time after lift for normal layers <br/>\r\n·\t$RestTimeAfterLiftBottom: resting time after lift for bottom layers <br/>\r\n·\t$ExposureTransitionLayers: amount of transition layers in which exposure value is lineary decreased from bottom to normal layer exposure. <br/>\r\n\r\n\r\n\r\n<br/><br/>\r\n\r\n\r\n\r\nWe also have a couple of special (non gcode) variables to help the printcontroller. \r\n·\t;PROJECT, a line starting with ;PROJECT creates the slice projection action. Use for example like: PROJECT($SliceNr < $BtmLyrs?$ExTimeBottom:$ExTime)  <br/>\r\n·\t;DELAY1000: a line starting with ;DELAY1000 delays the process for 1000ms. You can use any time value. I.e. if you want to wait between movements.\r\n<br/><br/>\r\n\r\n----------------- Static Variables ------------- \r\n<br/> <br/>\r\nThe following variables can be used in any GCode line but can't be inside formula's. You can use them for example in comments or commands. Just not in formula's.  <br/>\r\n·\t$FirstPartName: name of the first part in your project <br/>\r\n·\t$PrintTimeEstimate: estimate of the print time in seconds. Based on exposure time + axis speed <br/>\r\n·\t$VolumeMl: volume of the print in milliliters <br/>\r\n·\t$ProfileName: print profile name <br/>\r\n·\t$Weight: weight of your print in grams <br/>\r\n·\t$Price: price of your print in user defined currency <br/>\r\n·\t$PixelsX: pixels in X direction <br/>\r\n·\t$PixelsY: pixels in Y direction <br/>\r\n·\t$MachineSizeX: machine size in X direction in millimeter <br/>\r\n·\t$MachineSizeY: machine size in Y direction in millimeter <br/>\r\n·\t$MachineSizeZ: machine size in Z direction in millimeter <br/>\r\n·\t$ExpTimeSeconds: exposure time for each layer in seconds (instead of ms) <br/>\r\n·\t$ExpTimeBottomSeconds: exposure time for bottom layers in seconds (instead of ms) <br/>\r\n·\t$AutoDelay: calculates the total move time going up and down in ms. Use i.e. like \";DELAY$AutoDelay\"\" <br/>\r\n·\t$OffTimeBetweenLayersBottomSeconds: off time between layers in seconds for bottom layers. <br/>\r\n·\t$OffTimeBetweenLayersSeconds: off time between layers in seconds. <br/>\r\n·\t$WhitePixelCount: The amount of white pixels (non-black) in the current slice <br/>\r\n\r\n<br/><br/>\r\n----------------- GCode Printflow---------------\r\n<br/><br/>\r\n\r\nYou can use the 3 parts to determine the print flow. \r\nIn the GCode start section you place GCode that needs to run on print start. 1 special command here is the G28 line. This will home the printer. \r\nThe printcontroller software will wait till the printer has homed by sending the M114 (position) command. So you don't need to add delays for this. \r\n<br/><br/>\r\n----------------- GCode Export -----------------\r\n<br/><br/>\r\nYou can test your GCode by exporting it with the export button. During the export the gcode is compiled and parsed. \r\n<br/><br/>\r\n----------------- GCode Scripts-----------------\r\n<br/><br/>\r\nYou can use advanced inline scripts to expand your GCode. The scripts are compiled once before printing. You can test the functions with the 'test gcode' button. The following operators are supported:\r\nScript (nested)brackets: \r\n()\r\n<br/><br/>\r\nNumeric operators:\r\n+, -, /, *, %\r\n<br/><br/>\r\nEquality operators:\r\n<, >, >=, <=, !=\r\n<br/><br/>\r\nIf else statement:\r\n[condition]?[true statement]:[false statement]\r\n<br/><br/>\r\n----------------- GCode Scripts Example --------\r\n<br/><br/>\r\nThe default script uses a line with 2 expressions that needs to be evaluated. \r\n<br/><br/>\r\nG1 Z($ZLiftDistance * $ZDir) F($SliceNr < $BtmLyrs?$ZBottomSpeed:$ZLiftSpeed)\r\n<br/><br/>\r\nThe first part moves the Z axis over an amount of $ZLiftDistance * $ZDir\r\nThe Second part sets the rate with which it moves. If checks if the current slicenumber is lower than the number of bottom layers. \r\nIf so it uses the bottom speed. Otherwise if takes the regular lift speed. \r\n<br/><br/>\r\nThis might evaluate to for example: \r\n<br/><br/>\r\nG1 Z5 F100\r\n<br/><br/>\r\n----------------- GCode Scripts NOTES --------\r\n<br/><br/>\r\n- scripts should always be on 1 line. Enters will break your script and it will fail to compile. \r\n- watch your spaces. GCode is sensitive for spaces.\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n")]
	public bool GCodeExportForDlp
	{
		get
		{
			return _gCodeExportForDlp;
		}
		set
		{
			_gCodeExportForDlp = value;
		}
	}

	public string GcodeFilename
	{
		get
		{
			return _gcodeFilename;
		}
		set
		{
			_gcodeFilename = value;
		}
	}

	public string GCodeStart
	{
		get
		{
			return _gCodeStart;
		}
		set
		{
			_gCodeStart = value;
		}
	}

	public string GCodeLayer
	{
		get
		{
			return _gCodeLayer;
		}
		set
		{
			_gCodeLayer = value;
		}
	}

	public string GCodeEnd
	{
		get
		{
			return _gCodeEnd;
		}
		set
		{
			_gCodeEnd = value;
		}
	}

	/// <summary>
	/// Validate checks this is a declared enum value. The constructor's default templates end each
	/// line with Environment.NewLine, not with this setting.
	/// </summary>
	public GCodeEndOfLineChar GCodeLineEnding
	{
		get
		{
			return _gCodeLineEnding;
		}
		set
		{
			_gCodeLineEnding = value;
		}
	}

	[ToolbarHint("GCode Line format", CommandCategory.MachineSliceSetup, "\r\nWith the SLA Line you are able to format the GCode that is being autogenerated. \r\n<br/><br/>\r\n        The following variables / output rules apply:\r\n<br/><br/>\r\n        G: movement type(always printed)<br/>\r\n        F: speed(printed if set and changed from previous linepiece)<br/>\r\n        X, Y: coordinates / distances(printed always)<br/>\r\n        Z: coordinate / distance(printed if set and changed from previous linepiece)<br/>\r\n        E: extrusion length(printed if set)<br/>\r\n<br/><br/>\r\n        The number between brackets is the amount of decimals printed.\r\n        i.e. 3 yields an integer part with 3 decimal places like 12.345mm\r\n         If you would like smaller GCode files and require less precision you can use i.e. 2 leading to 12.34\r\n        (usually 10 micron precision when printing in mm)\r\n<br/><br/>\r\n        Minimal example:<br/>\r\n        G{0} X{3} Y{3}<br/>\r\n        This only prints G, X and Y. Can be used in example if your printer has custom firmware controlling Z layers, speed and extrusion.\r\n<br/><br/>\r\n            Full example: <br/>\r\nG{0} F{0} X{3} Y{3} Z{3} E{4} <br/>\r\n        This outputs all available variables.")]
	public string GCodeLineFormat
	{
		get
		{
			return _gCodeLineFormat;
		}
		set
		{
			_gCodeLineFormat = value;
		}
	}

	/// <summary>
	/// The SLA branch of the typed constructor enables this and fills both tables; the other
	/// branches disable it and leave the tables empty.
	/// </summary>
	[ToolbarHint("SLA Coordinate correction", CommandCategory.MachineCalibration, " \r\nWhen you are using an SLA printer you can correct the gcode output with a lineair correction mask. The absolute values are entered here. The software interpolates lineair in a grid fashion.\r\n")]
	public bool SlaCoordinateCorrection
	{
		get
		{
			return _slaCoordinateCorrection;
		}
		set
		{
			_slaCoordinateCorrection = value;
		}
	}

	public string SlaCoordinateCorrectionX
	{
		get
		{
			return _slaCoordinateCorrectionX;
		}
		set
		{
			_slaCoordinateCorrectionX = value;
		}
	}

	public string SlaCoordinateCorrectionY
	{
		get
		{
			return _slaCoordinateCorrectionY;
		}
		set
		{
			_slaCoordinateCorrectionY = value;
		}
	}

	[ToolbarHint("Start program after slicing", CommandCategory.MachineWorkflow, " \r\nThis allows you to start a 3rd party program after slicing. \r\nYou can define a filepath of the executable to start. If only a filename is given it will default to the installation directory. \r\n<br><br>\r\nBy default the first argument passed will be the path to the slice result unless #slicepath# macro is defined as extra argument.  \r\nThere are currently 2 macro's that can be used in the field for extra arguments: \r\n<ul>\r\n<li>#slicepath# will enter the full path to the slice directory or file. </li>\r\n<li>#jobfoldername# will enter the filename or directory name of the slice output only.</li>\r\n</ul>\r\nThe 'name of the program' is purely for display purposes.\r\n")]
	public bool ExternalProgram
	{
		get
		{
			return _externalProgram;
		}
		set
		{
			_externalProgram = value;
		}
	}

	public bool ExternalProgramSurpressQuestionToOpen
	{
		get
		{
			return _externalProgramSurpressQuestionToOpen;
		}
		set
		{
			_externalProgramSurpressQuestionToOpen = value;
		}
	}

	public string ExternalProgramPath
	{
		get
		{
			return _externalProgramPath;
		}
		set
		{
			_externalProgramPath = value;
		}
	}

	public string ExternalProgramName
	{
		get
		{
			return _externalProgramName;
		}
		set
		{
			_externalProgramName = value;
		}
	}

	public string ExternalProgramArguments
	{
		get
		{
			return _externalProgramArguments;
		}
		set
		{
			_externalProgramArguments = value;
		}
	}

	[ToolbarHint("Nano DLP Configuration", CommandCategory.MachineWorkflow, " \r\nThe  icon leads you to an integrated NanoDLP connection. The following defaults are set in the configuration at machine level:\r\n<br>- If to start up the NanoDLP connection after slicing\r\n<br>- The default IP Address\r\n")]
	public bool NanoDLP
	{
		get
		{
			return _nanoDLP;
		}
		set
		{
			_nanoDLP = value;
		}
	}

	public string NanoDLPIPAddress
	{
		get
		{
			return _nanoDLPIPAddress;
		}
		set
		{
			_nanoDLPIPAddress = value;
		}
	}

	[ToolbarHint("Stl Link", CommandCategory.MachineWorkflow, " \r\nWith the Stl Link function you can perform a 1 click export to another slicing/CAM/CAD package of your choice. A common use scenario is if your machine has a closed file format that can only be created with the machines default slicer. You can setup the path to your machines default slicer then as Stl Link. This allows you to export your geometry including supports of all models with 1 click.\r\n")]
	public string StlLinkPath
	{
		get
		{
			return _stlLinkPath;
		}
		set
		{
			_stlLinkPath = value;
		}
	}

	public StlLinkTyp StlLinkFileType
	{
		get
		{
			return _stlLinkFileType;
		}
		set
		{
			_stlLinkFileType = value;
		}
	}

	/// <summary>
	/// The server port defaults to 49000 and the client port to 3000, set by field initializers.
	/// </summary>
	[ToolbarHint("Udp Upload", CommandCategory.MachineWorkflow, " \r\nWith this tool you can upload your slice job over the UDP Protocol to your printer. \r\nSupported printers are the ones that have the latest CTB (chitubox) boards that support network printing. The default communication ports are 49000 (pc) and 3000 (printer)")]
	public int UdpServerPort
	{
		get
		{
			return _udpServerPort;
		}
		set
		{
			_udpServerPort = value;
		}
	}

	public int UdpClientPort
	{
		get
		{
			return _udpClientPort;
		}
		set
		{
			_udpClientPort = value;
		}
	}

	public bool UdpUploadStartAfterSlicing
	{
		get
		{
			return _udpUploadStartAfterSlicing;
		}
		set
		{
			_udpUploadStartAfterSlicing = value;
		}
	}

	public bool SectionUdpUpload
	{
		get
		{
			return _sectionUdpUpload;
		}
		set
		{
			_sectionUdpUpload = value;
		}
	}

	/// <summary>
	/// The typed constructor turns the HTTP upload section on but starts
	/// HttpUploadStartAfterSlicing as false.
	/// </summary>
	[ToolbarHint("Http Upload to machine", CommandCategory.MachineWorkflow, " \r\nThe http upload allows you to send the printjob over an HTTP Post call. This requires specifying the IP Address/URI of your machine. The request is send as a multipart/form-data HTTP Post request. The file parameter name is the variable name of the filename field. The optional job title parameter name adds another variable with this name with the job title to the request.\r\n")]
	public bool SectionHttpUpload
	{
		get
		{
			return _sectionHttpUpload;
		}
		set
		{
			_sectionHttpUpload = value;
		}
	}

	public string HttpUploadUrl
	{
		get
		{
			return _httpUploadUrl;
		}
		set
		{
			_httpUploadUrl = value;
		}
	}

	public string HttpUploadParamName
	{
		get
		{
			return _httpUploadParamName;
		}
		set
		{
			_httpUploadParamName = value;
		}
	}

	public string HttpUploadParamFileName
	{
		get
		{
			return _httpUploadParamFileName;
		}
		set
		{
			_httpUploadParamFileName = value;
		}
	}

	public bool HttpUploadStartAfterSlicing
	{
		get
		{
			return _httpUploadStartAfterSlicing;
		}
		set
		{
			_httpUploadStartAfterSlicing = value;
		}
	}

	public bool SectionDeviceConnector
	{
		get
		{
			return _sectionDeviceConnector;
		}
		set
		{
			_sectionDeviceConnector = value;
		}
	}

	public FDeviceConnectorType DeviceConnectorType
	{
		get
		{
			return _deviceConnectorType;
		}
		set
		{
			_deviceConnectorType = value;
		}
	}

	public bool DeviceConnectorStartAfterSlicing
	{
		get
		{
			return _deviceConnectorStartAfterSlicing;
		}
		set
		{
			_deviceConnectorStartAfterSlicing = value;
		}
	}

	public bool DeviceConnectorShowInToolPane
	{
		get
		{
			return _deviceConnectorShowInToolPane;
		}
		set
		{
			_deviceConnectorShowInToolPane = value;
		}
	}

	public string DeviceConnectorMachineAddress
	{
		get
		{
			return _deviceConnectorMachineAddress;
		}
		set
		{
			_deviceConnectorMachineAddress = value;
		}
	}

	public string DeviceConnectorParam1
	{
		get
		{
			return _deviceConnectorParam1;
		}
		set
		{
			_deviceConnectorParam1 = value;
		}
	}

	public string DeviceConnectorParam2
	{
		get
		{
			return _deviceConnectorParam2;
		}
		set
		{
			_deviceConnectorParam2 = value;
		}
	}

	public string DeviceConnectorParam3
	{
		get
		{
			return _deviceConnectorParam3;
		}
		set
		{
			_deviceConnectorParam3 = value;
		}
	}

	public string DeviceConnectorParam4
	{
		get
		{
			return _deviceConnectorParam4;
		}
		set
		{
			_deviceConnectorParam4 = value;
		}
	}

	/// <summary>
	/// The typed constructor leaves this off. The custom mask path is filled by PrepareForSave when
	/// a mask payload arrives.
	/// </summary>
	[ToolbarHint("DLP Light Mask", CommandCategory.MachineCalibration, " \r\nDepending on your printer type you might get a better print when applying a mask over your slices. This light mask decreases white to grey pixels in area's where your light intensity is high. The result is a more even distribution of light intensity when you print. This wizard helps you to create a basic light mask by 2 calibration prints.\r\n<br><br>\r\nYou can also choose to upload your own mask image that will be overlayed on the slices. .png Images in 24 or 32 bits are accepted. Make sure your mask has the same pixel size as your slices otherwise an error message will appear.\r\n<br><br>\r\nThe calibration mask wizard guides you through the process of creating your own light mask based on measurements from your actual machine.\r\n")]
	public bool LightMaskActivated
	{
		get
		{
			return _lightMaskActivated;
		}
		set
		{
			_lightMaskActivated = value;
		}
	}

	public bool LightMaskCustom
	{
		get
		{
			return _lightMaskCustom;
		}
		set
		{
			_lightMaskCustom = value;
		}
	}

	/// <summary>
	/// HasLightMaskFile checks this path against the file system; an empty value counts as no file.
	/// </summary>
	public string LightMaskCustomPath
	{
		get
		{
			return _lightMaskCustomPath;
		}
		set
		{
			_lightMaskCustomPath = value;
		}
	}

	public int LightMaskPointsX
	{
		get
		{
			return _lightMaskPointsX;
		}
		set
		{
			_lightMaskPointsX = value;
		}
	}

	public int LightMaskPointsY
	{
		get
		{
			return _lightMaskPointsY;
		}
		set
		{
			_lightMaskPointsY = value;
		}
	}

	public string LightMaskValuesMm
	{
		get
		{
			return _lightMaskValuesMm;
		}
		set
		{
			_lightMaskValuesMm = value;
		}
	}

	public string LightMaskValuesBytes
	{
		get
		{
			return _lightMaskValuesBytes;
		}
		set
		{
			_lightMaskValuesBytes = value;
		}
	}

	public bool SettingAntiAliasing3D
	{
		get
		{
			return _settingAntiAliasing3D;
		}
		set
		{
			_settingAntiAliasing3D = value;
		}
	}

	public bool SettingNonLinearFilter
	{
		get
		{
			return _settingNonLinearFilter;
		}
		set
		{
			_settingNonLinearFilter = value;
		}
	}

	public bool SectionLayerThickness
	{
		get
		{
			return _sectionLayerThickness;
		}
		set
		{
			_sectionLayerThickness = value;
		}
	}

	public bool SectionOtherPrintParameters
	{
		get
		{
			return _sectionOtherPrintParameters;
		}
		set
		{
			_sectionOtherPrintParameters = value;
		}
	}

	public bool SectionMovementExposureDlp
	{
		get
		{
			return _sectionMovementExposureDlp;
		}
		set
		{
			_sectionMovementExposureDlp = value;
		}
	}

	public bool SectionMovementExposureSla
	{
		get
		{
			return _sectionMovementExposureSla;
		}
		set
		{
			_sectionMovementExposureSla = value;
		}
	}

	public bool SettingShrinkageScaling
	{
		get
		{
			return _settingShrinkageScaling;
		}
		set
		{
			_settingShrinkageScaling = value;
		}
	}

	public bool SettingZBleedCorrection
	{
		get
		{
			return _settingZBleedCorrection;
		}
		set
		{
			_settingZBleedCorrection = value;
		}
	}

	public bool SettingXYCorrection
	{
		get
		{
			return _settingXYCorrection;
		}
		set
		{
			_settingXYCorrection = value;
		}
	}

	public bool SettingAntiAliasing
	{
		get
		{
			return _settingAntiAliasing;
		}
		set
		{
			_settingAntiAliasing = value;
		}
	}

	public bool SettingPixelDimming
	{
		get
		{
			return _settingPixelDimming;
		}
		set
		{
			_settingPixelDimming = value;
		}
	}

	public bool SettingCurveReduction
	{
		get
		{
			return _settingCurveReduction;
		}
		set
		{
			_settingCurveReduction = value;
		}
	}

	public bool SettingCustomSettings
	{
		get
		{
			return _settingCustomSettings;
		}
		set
		{
			_settingCustomSettings = value;
		}
	}

	public string WhiteLabelEnum
	{
		get
		{
			return _whiteLabelEnum;
		}
		set
		{
			_whiteLabelEnum = value;
		}
	}

	[ItemName]
	public bool FlipX
	{
		get
		{
			return _flipX;
		}
		set
		{
			_flipX = value;
		}
	}

	[ItemName]
	public bool FlipY
	{
		get
		{
			return _flipY;
		}
		set
		{
			_flipY = value;
		}
	}

	public bool ForceCpuSlicing
	{
		get
		{
			return _forceCpuSlicing;
		}
		set
		{
			_forceCpuSlicing = value;
		}
	}

	public string IntegrationGuide
	{
		get
		{
			return _integrationGuide;
		}
		set
		{
			_integrationGuide = value;
		}
	}

	public bool DiamondShapePixelSlices
	{
		get
		{
			return _diamondShapePixelSlices;
		}
		set
		{
			_diamondShapePixelSlices = value;
		}
	}

	/// <summary>
	/// Kept for serialization despite Obsolete. The typed constructor still writes it, 30 in
	/// general and 89 for inkjet.
	/// </summary>
	[Obsolete]
	public float CriticalBuildAngle
	{
		get
		{
			return _criticalBuildAngle;
		}
		set
		{
			_criticalBuildAngle = value;
		}
	}

	public float BuildTableDistanceLow
	{
		get
		{
			return _buildTableDistanceLow;
		}
		set
		{
			_buildTableDistanceLow = value;
		}
	}

	public float BuildTableDistanceHigh
	{
		get
		{
			return _buildTableDistanceHigh;
		}
		set
		{
			_buildTableDistanceHigh = value;
		}
	}

	public int RequiredMaterialMl
	{
		get
		{
			return _requiredMaterialMl;
		}
		set
		{
			_requiredMaterialMl = value;
		}
	}

	public string Password
	{
		get
		{
			return _password;
		}
		set
		{
			_password = value;
		}
	}

	public bool PasswordAll
	{
		get
		{
			return _passwordAll;
		}
		set
		{
			_passwordAll = value;
		}
	}

	public string PasswordProtectedTabs
	{
		get
		{
			return _passwordProtectedTabs;
		}
		set
		{
			_passwordProtectedTabs = value;
		}
	}

	/// <summary>
	/// Comma-separated list of command names; entries that fail to parse are ignored by
	/// GetPrintProfileCommands.
	/// </summary>
	public string ButtonsPrintProfileRemoved
	{
		get
		{
			return _buttonsPrintProfileRemoved;
		}
		set
		{
			_buttonsPrintProfileRemoved = value;
		}
	}

	/// <summary>
	/// Parsed the same way by GetSupportProfileCommands into SupportProfileCommand values.
	/// </summary>
	public string ButtonsSupportProfileRemoved
	{
		get
		{
			return _buttonsSupportProfileRemoved;
		}
		set
		{
			_buttonsSupportProfileRemoved = value;
		}
	}

	public string MoreInformationUrl
	{
		get
		{
			return _moreInformationUrl;
		}
		set
		{
			_moreInformationUrl = value;
		}
	}

	[ItemName]
	public InkjetType InkjetMachineType
	{
		get
		{
			return _inkjetMachineType;
		}
		set
		{
			_inkjetMachineType = value;
		}
	}

	[ItemName]
	public float InkjetCircularInnerRadiusMm
	{
		get
		{
			return _inkjetCircularInnerRadiusMm;
		}
		set
		{
			_inkjetCircularInnerRadiusMm = value;
		}
	}

	[ItemName]
	public bool InkjetCircularOutputPng
	{
		get
		{
			return _inkjetCircularOutputPng;
		}
		set
		{
			_inkjetCircularOutputPng = value;
		}
	}

	[ItemName]
	public int NrOfSwaths
	{
		get
		{
			return _nrOfSwaths;
		}
		set
		{
			_nrOfSwaths = value;
		}
	}

	[ItemName]
	public float SwathWidth
	{
		get
		{
			return _swathWidth;
		}
		set
		{
			_swathWidth = value;
		}
	}

	[ItemName]
	public int SwathNozzleCount
	{
		get
		{
			return _swathNozzleCount;
		}
		set
		{
			_swathNozzleCount = value;
		}
	}

	[ItemName]
	public bool InkjetAddSupport
	{
		get
		{
			return _inkjetAddSupport;
		}
		set
		{
			_inkjetAddSupport = value;
		}
	}

	[ItemName]
	public bool InkjetAddSupportInPixelPostProcessor
	{
		get
		{
			return _inkjetAddSupportInPixelPostProcessor;
		}
		set
		{
			_inkjetAddSupportInPixelPostProcessor = value;
		}
	}

	[ItemName]
	public float InkjetSupportOffset
	{
		get
		{
			return _inkjetSupportOffset;
		}
		set
		{
			_inkjetSupportOffset = value;
		}
	}

	[ItemName]
	public InkjetSupportShape InkjetSupportShape
	{
		get
		{
			return _inkjetSupportShape;
		}
		set
		{
			_inkjetSupportShape = value;
		}
	}

	[ItemName]
	public float InkjetSupportHoleSize
	{
		get
		{
			return _inkjetSupportHoleSize;
		}
		set
		{
			_inkjetSupportHoleSize = value;
		}
	}

	[ItemName]
	public float InkjetSupportWallThickness
	{
		get
		{
			return _inkjetSupportWallThickness;
		}
		set
		{
			_inkjetSupportWallThickness = value;
		}
	}

	[ItemName]
	public int InkjetSupportConeLayers
	{
		get
		{
			return _inkjetSupportConeLayers;
		}
		set
		{
			_inkjetSupportConeLayers = value;
		}
	}

	[ItemName]
	public int InkjetSupportBottomLayers
	{
		get
		{
			return _inkjetSupportBottomLayers;
		}
		set
		{
			_inkjetSupportBottomLayers = value;
		}
	}

	[ItemName]
	public int InkjetBgColor
	{
		get
		{
			return _inkjetBgColor;
		}
		set
		{
			_inkjetBgColor = value;
		}
	}

	[ItemName]
	public int InkjetModelColor
	{
		get
		{
			return _inkjetModelColor;
		}
		set
		{
			_inkjetModelColor = value;
		}
	}

	[ItemName]
	public int InkjetSupportColor
	{
		get
		{
			return _inkjetSupportColor;
		}
		set
		{
			_inkjetSupportColor = value;
		}
	}

	[ItemName]
	public bool InkjetBucketEnabled
	{
		get
		{
			return _inkjetBucketEnabled;
		}
		set
		{
			_inkjetBucketEnabled = value;
		}
	}

	[ItemName]
	public float InkjetBucketSupportWallWidthMm
	{
		get
		{
			return _inkjetBucketSupportWallWidthMm;
		}
		set
		{
			_inkjetBucketSupportWallWidthMm = value;
		}
	}

	[ItemName]
	public float InkjetBucketModelWallWidthMm
	{
		get
		{
			return _inkjetBucketModelWallWidthMm;
		}
		set
		{
			_inkjetBucketModelWallWidthMm = value;
		}
	}

	[ItemName]
	public float InkjetBucketWidthMm
	{
		get
		{
			return _inkjetBucketWidthMm;
		}
		set
		{
			_inkjetBucketWidthMm = value;
		}
	}

	[ItemName]
	public int InkjetBucketCount
	{
		get
		{
			return _inkjetBucketCount;
		}
		set
		{
			_inkjetBucketCount = value;
		}
	}

	[ItemName]
	public float InkjetBucketPaddingXDir
	{
		get
		{
			return _inkjetBucketPaddingXDir;
		}
		set
		{
			_inkjetBucketPaddingXDir = value;
		}
	}

	[ItemName]
	public float InkjetBucketPaddingYDir
	{
		get
		{
			return _inkjetBucketPaddingYDir;
		}
		set
		{
			_inkjetBucketPaddingYDir = value;
		}
	}

	[ItemName]
	public bool InkjetBucketOnRight
	{
		get
		{
			return _inkjetBucketOnRight;
		}
		set
		{
			_inkjetBucketOnRight = value;
		}
	}

	[ItemName]
	public string FileEncryptionKey
	{
		get
		{
			return _fileEncryptionKey;
		}
		set
		{
			_fileEncryptionKey = value;
		}
	}

	/// <summary>
	/// The Display names label the rights fields. The typed constructor sets every one to 1 and
	/// then raises some to 3 per machine type.
	/// </summary>
	[Display(Name = "General properties (name, color etc.)")]
	public int MRightsGeneralProperties
	{
		get
		{
			return _mRightsGeneralProperties;
		}
		set
		{
			_mRightsGeneralProperties = value;
		}
	}

	[Display(Name = "Layer thickness and mode")]
	public int MRightsLayerThickness
	{
		get
		{
			return _mRightsLayerThickness;
		}
		set
		{
			_mRightsLayerThickness = value;
		}
	}

	[Display(Name = "Other print parameters (time estimate)")]
	public int MRightsOtherPrintParameters
	{
		get
		{
			return _mRightsOtherPrintParameters;
		}
		set
		{
			_mRightsOtherPrintParameters = value;
		}
	}

	[Display(Name = "DLP Movement tab")]
	public int MRightsDlp
	{
		get
		{
			return _mRightsDlp;
		}
		set
		{
			_mRightsDlp = value;
		}
	}

	[Display(Name = "SLA Movement tab")]
	public int MRightsSla
	{
		get
		{
			return _mRightsSla;
		}
		set
		{
			_mRightsSla = value;
		}
	}

	[Display(Name = "Z Bleed correction")]
	public int MRightsZBleedCorrection
	{
		get
		{
			return _mRightsZBleedCorrection;
		}
		set
		{
			_mRightsZBleedCorrection = value;
		}
	}

	[Display(Name = "Shrinkage correction")]
	public int MRightsShrinkageCorrection
	{
		get
		{
			return _mRightsShrinkageCorrection;
		}
		set
		{
			_mRightsShrinkageCorrection = value;
		}
	}

	[Display(Name = "Anti aliasing")]
	public int MRightsAntiAliasing
	{
		get
		{
			return _mRightsAntiAliasing;
		}
		set
		{
			_mRightsAntiAliasing = value;
		}
	}

	[Display(Name = "XY Compensation (offset)")]
	public int MRightsXYCorrection
	{
		get
		{
			return _mRightsXYCorrection;
		}
		set
		{
			_mRightsXYCorrection = value;
		}
	}

	[Display(Name = "Curve reduction")]
	public int MRightsCurveReduction
	{
		get
		{
			return _mRightsCurveReduction;
		}
		set
		{
			_mRightsCurveReduction = value;
		}
	}

	[Display(Name = "Pixel dimming")]
	public int MRightsPixelDimming
	{
		get
		{
			return _mRightsPixelDimming;
		}
		set
		{
			_mRightsPixelDimming = value;
		}
	}

	[Display(Name = "3D Anti aliasing")]
	public int MRightsAntiAliasing3D
	{
		get
		{
			return _mRightsAntiAliasing3D;
		}
		set
		{
			_mRightsAntiAliasing3D = value;
		}
	}

	[Display(Name = "Non linear gray scale filter")]
	public int MRightsNonLinearFilter
	{
		get
		{
			return _mRightsNonLinearFilter;
		}
		set
		{
			_mRightsNonLinearFilter = value;
		}
	}

	[Display(Name = "Custom settings")]
	public int MRightsCustomSettings
	{
		get
		{
			return _mRightsCustomSettings;
		}
		set
		{
			_mRightsCustomSettings = value;
		}
	}

	[ItemName]
	public string DisplayDensity
	{
		get
		{
			return _displayDensity;
		}
		set
		{
			_displayDensity = value;
		}
	}

	[ItemName]
	public string DisplayPricePer
	{
		get
		{
			return _displayPricePer;
		}
		set
		{
			_displayPricePer = value;
		}
	}

	[ItemName]
	public string DisplayCurrency
	{
		get
		{
			return _displayCurrency;
		}
		set
		{
			_displayCurrency = value;
		}
	}

	[ItemName]
	public string DisplayPriceFormula
	{
		get
		{
			return _displayPriceFormula;
		}
		set
		{
			_displayPriceFormula = value;
		}
	}

	public string Display3DOverlayText
	{
		get
		{
			return _display3DOverlayText;
		}
		set
		{
			_display3DOverlayText = value;
		}
	}

	public bool Display3DOverlay
	{
		get
		{
			return _display3DOverlay;
		}
		set
		{
			_display3DOverlay = value;
		}
	}

	public string SelectedPartsTemplate
	{
		get
		{
			return _selectedPartsTemplate;
		}
		set
		{
			_selectedPartsTemplate = value;
		}
	}

	/// <summary>
	/// Used by XmlSerializer. It only creates the five empty lists, so every other field keeps its
	/// initializer value, and Id stays Guid.Empty until the stored values are assigned.
	/// </summary>
	public Machine()
	{
		InitializeLists();
	}

	/// <summary>
	/// Builds a new machine with defaults chosen by type. The shared defaults come first, then the
	/// type branch, then the two seed profiles.
	/// </summary>
	public Machine(MachineType type, string name)
	{
		InitializeLists();
		// Shared defaults applied to every type before branching; the inkjet branch later
		// overrides CriticalBuildAngle.
		CriticalBuildAngle = 30f;
		BuildTableDistanceHigh = 10f;
		BuildTableDistanceLow = 5f;
		DisplayDensity = EncodedStringTable.LookupString(-2032641632);
		DisplayPricePer = EncodedStringTable.LookupString(-2032641611);
		DisplayCurrency = EncodedStringTable.LookupString(-2032469459);
		SectionBuildProperties = true;
		SectionHttpUpload = true;
		SectionPlatformLabels = true;
		HttpUploadStartAfterSlicing = false;
		// A new machine gets both a new Id and a new TypeId. Clones made later keep the TypeId.
		Id = Guid.NewGuid();
		TypeId = Guid.NewGuid();
		// All rights start at 1; the branch below raises the tabs that do not fit the chosen type.
		MRightsGeneralProperties = 1;
		MRightsLayerThickness = 1;
		MRightsOtherPrintParameters = 1;
		MRightsDlp = 1;
		MRightsSla = 1;
		MRightsZBleedCorrection = 1;
		MRightsShrinkageCorrection = 1;
		MRightsXYCorrection = 1;
		MRightsCurveReduction = 1;
		MRightsAntiAliasing = 1;
		MRightsPixelDimming = 1;
		MRightsAntiAliasing3D = 1;
		MRightsNonLinearFilter = 1;
		MRightsCustomSettings = 1;
		// DLP raises only the SLA tab. DLPSLA keeps every tab at 1. SLA raises the DLP tab and the
		// pixel-based features (anti-aliasing, pixel dimming, 3D anti-aliasing, non-linear
		// filter). Inkjet raises the DLP and SLA tabs. Any other type keeps all tabs at 1.
		if (type == MachineType.DLP)
		{
			MRightsSla = 3;
		}
		else if (type != MachineType.DLPSLA)
		{
			if (type == MachineType.SLA)
			{
				MRightsDlp = 3;
				MRightsAntiAliasing = 3;
				MRightsPixelDimming = 3;
				MRightsAntiAliasing3D = 3;
				MRightsNonLinearFilter = 3;
			}
			else if (type == MachineType.Inkjet)
			{
				MRightsDlp = 3;
				MRightsSla = 3;
			}
		}
		// DLP and DLPSLA share this branch. A 96 x 54 mm platform over 1920 x 1080 pixels gives
		// square 0.05 mm pixels, about 508 pixels per inch.
		if (type == MachineType.DLP || type == MachineType.DLPSLA)
		{
			WhiteLabelEnum = EncodedStringTable.LookupString(-2032513267);
			SizeX = 96f;
			SizeY = 54f;
			SizeZ = 150f;
			Active = true;
			Archived = false;
			DeadzoneYmin = 0f;
			DeadzoneYmax = 0f;
			DeadzoneXmax = 0f;
			DeadzoneXmin = 0f;
			SectionDeadZone = true;
			Name = name;
			UserId = Guid.Empty;
			OriginX = 0f;
			OriginY = 0f;
			LightMaskPointsX = 8;
			LightMaskPointsY = 6;
			LightMaskValuesBytes = string.Empty;
			LightMaskValuesMm = string.Empty;
			LightMaskCustom = false;
			LightMaskCustomPath = string.Empty;
			NanoDLP = false;
			NanoDLPIPAddress = EncodedStringTable.LookupString(-2032641655);
			StlLinkFileType = StlLinkTyp.Stl;
			StlLinkPath = string.Empty;
			DeleteFolderAfterZip = true;
			ExternalProgram = false;
			ExternalProgramName = string.Empty;
			ExternalProgramPath = string.Empty;
			// Stores the default type icon as a 150-pixel PNG, the size that RenderImage returns
			// without rescaling.
			Image = EncodePreviewPng(type);
			PixelsSwath = 0;
			PixelsX = 1920;
			PixelsY = 1080;
			GCodeLineEnding = GCodeEndOfLineChar.CRLF;
			// These three placeholder assignments are replaced below, where GCodeStart, GCodeLayer
			// and GCodeEnd are rebuilt from string table lines.
			GCodeEnd = EncodedStringTable.LookupString(-2032641555);
			GCodeLayer = EncodedStringTable.LookupString(-2032641555);
			GCodeStart = EncodedStringTable.LookupString(-2032641555);
			GCodeExportForDlp = true;
			GcodeFilename = EncodedStringTable.LookupString(-2032641567);
			LastUpdated = DateTime.Now;
			PlatformStl = null;
			SliceFileName = EncodedStringTable.LookupString(-2032641587);
			SliceJobName = EncodedStringTable.LookupString(-2032641987);
			SlaCoordinateCorrection = false;
			SlaCoordinateCorrectionX = string.Empty;
			SlaCoordinateCorrectionY = string.Empty;
			Type = type;
			SectionExternalProgram = true;
			SectionGCode = true;
			SectionLightMask = true;
			SectionNanoDLP = true;
			SectionOtherFilesOutput = true;
			SectionPrinterOrigin = true;
			SectionSlaCoordinateCorrection = false;
			SectionStlLinkExport = true;
			SectionZipOutput = true;
			SectionUdpUpload = true;
			Zip = false;
			ZipExtension = EncodedStringTable.LookupString(-2032512371);
			// The default output is 8-bit PNG slices, flipped only in Y.
			SliceFormatId = SliceFormat.Png8;
			FlipX = false;
			FlipY = true;
			// Each template line is appended with Environment.NewLine. That gives three start
			// lines, six layer lines and two end lines.
			GCodeStart = EncodedStringTable.LookupString(-2032641923) + Environment.NewLine;
			GCodeStart = GCodeStart + EncodedStringTable.LookupString(-2032641955) + Environment.NewLine;
			GCodeStart = GCodeStart + EncodedStringTable.LookupString(-2032641859) + Environment.NewLine;
			GCodeLayer = EncodedStringTable.LookupString(-2032641914) + Environment.NewLine;
			GCodeLayer = GCodeLayer + EncodedStringTable.LookupString(-2032641824) + Environment.NewLine;
			GCodeLayer = GCodeLayer + EncodedStringTable.LookupString(-2032642262) + Environment.NewLine;
			GCodeLayer = GCodeLayer + EncodedStringTable.LookupString(-2032642189) + Environment.NewLine;
			GCodeLayer = GCodeLayer + EncodedStringTable.LookupString(-2032642168) + Environment.NewLine;
			GCodeLayer = GCodeLayer + EncodedStringTable.LookupString(-2032642153) + Environment.NewLine;
			GCodeEnd = EncodedStringTable.LookupString(-2032642057) + Environment.NewLine;
			GCodeEnd = GCodeEnd + EncodedStringTable.LookupString(-2032642091) + Environment.NewLine;
			GCodeLineFormat = EncodedStringTable.LookupString(-2032642497);
		}
		else if (type == MachineType.SLA)
		{
			WhiteLabelEnum = EncodedStringTable.LookupString(-2032513267);
			SizeX = 130f;
			SizeY = 130f;
			SizeZ = 150f;
			Active = true;
			Archived = false;
			DeadzoneYmin = 0f;
			DeadzoneYmax = 0f;
			DeadzoneXmax = 0f;
			DeadzoneXmin = 0f;
			SectionDeadZone = true;
			Name = name;
			UserId = Guid.Empty;
			// Id is replaced a second time here. Nothing has used the first value yet, because the
			// seed profiles are only created after the branches.
			Id = Guid.NewGuid();
			OriginX = -65f;
			OriginY = -65f;
			LightMaskPointsX = 8;
			LightMaskPointsY = 8;
			LightMaskValuesBytes = string.Empty;
			LightMaskValuesMm = string.Empty;
			LightMaskCustom = false;
			LightMaskCustomPath = string.Empty;
			NanoDLP = false;
			NanoDLPIPAddress = EncodedStringTable.LookupString(-2032641655);
			StlLinkFileType = StlLinkTyp.Stl;
			StlLinkPath = string.Empty;
			DeleteFolderAfterZip = true;
			ExternalProgram = false;
			ExternalProgramName = string.Empty;
			ExternalProgramPath = string.Empty;
			Image = EncodePreviewPng(type);
			PixelsSwath = 0;
			PixelsX = 1920;
			PixelsY = 1920;
			GCodeLineEnding = GCodeEndOfLineChar.CRLF;
			GCodeEnd = EncodedStringTable.LookupString(-2032641555);
			GCodeLayer = EncodedStringTable.LookupString(-2032641555);
			GCodeStart = EncodedStringTable.LookupString(-2032641555);
			GCodeExportForDlp = false;
			GcodeFilename = EncodedStringTable.LookupString(-2032641567);
			LastUpdated = DateTime.Now;
			PlatformStl = null;
			SliceFileName = EncodedStringTable.LookupString(-2032641587);
			SliceJobName = EncodedStringTable.LookupString(-2032641987);
			// The correction flag is set here and again below; the tables are replaced below by
			// the twelve-line versions.
			SlaCoordinateCorrection = true;
			SlaCoordinateCorrectionX = EncodedStringTable.LookupString(-2032641555);
			SlaCoordinateCorrectionY = EncodedStringTable.LookupString(-2032641555);
			Type = type;
			SectionExternalProgram = true;
			SectionGCode = true;
			SectionLightMask = false;
			SectionNanoDLP = true;
			SectionOtherFilesOutput = true;
			SectionPrinterOrigin = true;
			SectionSlaCoordinateCorrection = true;
			SectionStlLinkExport = true;
			SectionZipOutput = true;
			SectionUdpUpload = true;
			Zip = false;
			ZipExtension = EncodedStringTable.LookupString(-2032512371);
			SliceFormatId = SliceFormat.GCode_SLA;
			FlipX = false;
			FlipY = false;
			GCodeStart = EncodedStringTable.LookupString(-2032642533) + Environment.NewLine;
			GCodeStart = GCodeStart + EncodedStringTable.LookupString(-2032642464) + Environment.NewLine;
			GCodeStart = GCodeStart + EncodedStringTable.LookupString(-2032642486) + Environment.NewLine;
			GCodeStart = GCodeStart + EncodedStringTable.LookupString(-2032642391) + Environment.NewLine;
			// The start template embeds the product name and the installed version as text at
			// construction time; later version changes do not update it.
			GCodeStart = GCodeStart + EncodedStringTable.LookupString(-2032642425) + ColorPalette.GetProductName() + EncodedStringTable.LookupString(-2032513257) + SceneState.installedVersion.ToString() + Environment.NewLine;
			GCodeStart = GCodeStart + EncodedStringTable.LookupString(-2032642322) + Environment.NewLine;
			GCodeStart = GCodeStart + EncodedStringTable.LookupString(-2032642358) + Environment.NewLine;
			GCodeStart = GCodeStart + EncodedStringTable.LookupString(-2032642342) + Environment.NewLine;
			GCodeStart = GCodeStart + EncodedStringTable.LookupString(-2032642758) + Environment.NewLine;
			// The layer template is appended to the value assigned just above rather than reset,
			// so its first line is that earlier entry.
			GCodeLayer = GCodeLayer + EncodedStringTable.LookupString(-2032642803) + Environment.NewLine;
			GCodeLayer = GCodeLayer + EncodedStringTable.LookupString(-2032642705) + Environment.NewLine;
			GCodeLayer = GCodeLayer + EncodedStringTable.LookupString(-2032642743) + Environment.NewLine;
			GCodeLayer = GCodeLayer + EncodedStringTable.LookupString(-2032642736) + Environment.NewLine;
			GCodeEnd = EncodedStringTable.LookupString(-2032642705) + Environment.NewLine;
			GCodeEnd = GCodeEnd + EncodedStringTable.LookupString(-2032642803) + Environment.NewLine;
			GCodeEnd = GCodeEnd + EncodedStringTable.LookupString(-2032642684) + Environment.NewLine;
			GCodeEnd = GCodeEnd + EncodedStringTable.LookupString(-2032642662) + Environment.NewLine;
			GCodeEnd = GCodeEnd + EncodedStringTable.LookupString(-2032642584) + Environment.NewLine;
			GCodeEnd = GCodeEnd + EncodedStringTable.LookupString(-2032642568) + Environment.NewLine;
			GCodeEnd = GCodeEnd + EncodedStringTable.LookupString(-2032642574) + Environment.NewLine;
			GCodeEnd = GCodeEnd + EncodedStringTable.LookupString(-2032643027) + Environment.NewLine;
			GCodeLineFormat = EncodedStringTable.LookupString(-2032642497);
			SlaCoordinateCorrection = true;
			// Twelve lines each for the X and Y correction tables, each line ended with
			// Environment.NewLine.
			SlaCoordinateCorrectionX = EncodedStringTable.LookupString(-2032643015) + Environment.NewLine;
			SlaCoordinateCorrectionX = SlaCoordinateCorrectionX + EncodedStringTable.LookupString(-2032643064) + Environment.NewLine;
			SlaCoordinateCorrectionX = SlaCoordinateCorrectionX + EncodedStringTable.LookupString(-2032643048) + Environment.NewLine;
			SlaCoordinateCorrectionX = SlaCoordinateCorrectionX + EncodedStringTable.LookupString(-2032642968) + Environment.NewLine;
			SlaCoordinateCorrectionX = SlaCoordinateCorrectionX + EncodedStringTable.LookupString(-2032642952) + Environment.NewLine;
			SlaCoordinateCorrectionX = SlaCoordinateCorrectionX + EncodedStringTable.LookupString(-2032643000) + Environment.NewLine;
			SlaCoordinateCorrectionX = SlaCoordinateCorrectionX + EncodedStringTable.LookupString(-2032642984) + Environment.NewLine;
			SlaCoordinateCorrectionX = SlaCoordinateCorrectionX + EncodedStringTable.LookupString(-2032642898) + Environment.NewLine;
			SlaCoordinateCorrectionX = SlaCoordinateCorrectionX + EncodedStringTable.LookupString(-2032642884) + Environment.NewLine;
			SlaCoordinateCorrectionX = SlaCoordinateCorrectionX + EncodedStringTable.LookupString(-2032642894) + Environment.NewLine;
			SlaCoordinateCorrectionX = SlaCoordinateCorrectionX + EncodedStringTable.LookupString(-2032642944) + Environment.NewLine;
			SlaCoordinateCorrectionX = SlaCoordinateCorrectionX + EncodedStringTable.LookupString(-2032642922) + Environment.NewLine;
			SlaCoordinateCorrectionY = EncodedStringTable.LookupString(-2032642837) + Environment.NewLine;
			SlaCoordinateCorrectionY = SlaCoordinateCorrectionY + EncodedStringTable.LookupString(-2032642821) + Environment.NewLine;
			SlaCoordinateCorrectionY = SlaCoordinateCorrectionY + EncodedStringTable.LookupString(-2032642869) + Environment.NewLine;
			SlaCoordinateCorrectionY = SlaCoordinateCorrectionY + EncodedStringTable.LookupString(-2032642854) + Environment.NewLine;
			SlaCoordinateCorrectionY = SlaCoordinateCorrectionY + EncodedStringTable.LookupString(-2032643287) + Environment.NewLine;
			SlaCoordinateCorrectionY = SlaCoordinateCorrectionY + EncodedStringTable.LookupString(-2032643271) + Environment.NewLine;
			SlaCoordinateCorrectionY = SlaCoordinateCorrectionY + EncodedStringTable.LookupString(-2032643320) + Environment.NewLine;
			SlaCoordinateCorrectionY = SlaCoordinateCorrectionY + EncodedStringTable.LookupString(-2032643299) + Environment.NewLine;
			SlaCoordinateCorrectionY = SlaCoordinateCorrectionY + EncodedStringTable.LookupString(-2032643309) + Environment.NewLine;
			SlaCoordinateCorrectionY = SlaCoordinateCorrectionY + EncodedStringTable.LookupString(-2032643232) + Environment.NewLine;
			SlaCoordinateCorrectionY = SlaCoordinateCorrectionY + EncodedStringTable.LookupString(-2032643211) + Environment.NewLine;
			SlaCoordinateCorrectionY = SlaCoordinateCorrectionY + EncodedStringTable.LookupString(-2032643254) + Environment.NewLine;
		}
		else if (type == MachineType.Inkjet)
		{
			WhiteLabelEnum = EncodedStringTable.LookupString(-2032513267);
			SizeX = 96f;
			SizeY = 54f;
			SizeZ = 150f;
			Active = true;
			Archived = false;
			DeadzoneYmin = 0f;
			DeadzoneYmax = 0f;
			DeadzoneXmax = 0f;
			DeadzoneXmin = 0f;
			SectionDeadZone = true;
			Name = name;
			UserId = Guid.Empty;
			Id = Guid.NewGuid();
			OriginX = 0f;
			OriginY = 0f;
			LightMaskPointsX = 8;
			LightMaskPointsY = 6;
			LightMaskValuesBytes = string.Empty;
			LightMaskValuesMm = string.Empty;
			LightMaskCustom = false;
			LightMaskCustomPath = string.Empty;
			NanoDLP = false;
			NanoDLPIPAddress = EncodedStringTable.LookupString(-2032641655);
			StlLinkFileType = StlLinkTyp.Stl;
			StlLinkPath = string.Empty;
			DeleteFolderAfterZip = true;
			ExternalProgram = false;
			ExternalProgramName = string.Empty;
			ExternalProgramPath = string.Empty;
			Image = EncodePreviewPng(type);
			PixelsSwath = 0;
			PixelsX = 1920;
			PixelsY = 1080;
			GCodeLineEnding = GCodeEndOfLineChar.CRLF;
			GCodeEnd = EncodedStringTable.LookupString(-2032513267);
			GCodeLayer = EncodedStringTable.LookupString(-2032513267);
			GCodeStart = EncodedStringTable.LookupString(-2032513267);
			GCodeExportForDlp = true;
			GcodeFilename = EncodedStringTable.LookupString(-2032641567);
			LastUpdated = DateTime.Now;
			PlatformStl = null;
			SliceFileName = EncodedStringTable.LookupString(-2032641587);
			SliceJobName = EncodedStringTable.LookupString(-2032641987);
			SlaCoordinateCorrection = false;
			SlaCoordinateCorrectionX = string.Empty;
			SlaCoordinateCorrectionY = string.Empty;
			Type = type;
			SectionExternalProgram = true;
			SectionGCode = true;
			SectionLightMask = true;
			SectionNanoDLP = true;
			SectionOtherFilesOutput = true;
			SectionPrinterOrigin = true;
			SectionSlaCoordinateCorrection = false;
			SectionStlLinkExport = true;
			SectionZipOutput = true;
			Zip = false;
			ZipExtension = EncodedStringTable.LookupString(-2032512371);
			SliceFormatId = SliceFormat.Png8;
			FlipX = false;
			FlipY = true;
			// Overrides the 30 set before branching.
			CriticalBuildAngle = 89f;
		}
		// Done after the branches so the support profile takes the final Id and the print profile
		// sees a fully configured machine. A type that matches no branch reaches this point with
		// only the shared defaults, without Name or Type assigned.
		supportprofiles.Add(new SupportProfile(Id));
		printprofiles.Add(new PrintProfile(this));
	}

	/// <summary>
	/// Builds the label shown for the machine. The default-machine suffix is appended to Name, and
	/// Id is used when the result is empty.
	/// </summary>
	public string DisplayName()
	{
		string text = Name;
		if (Default)
		{
			// If Name is null, C# concatenation yields just the suffix.
			text += EncodedStringTable.LookupString(-2032643240);
		}
		if (string.IsNullOrEmpty(text))
		{
			text = Id.ToString();
		}
		return text;
	}

	/// <summary>
	/// Replaces all five child lists with new empty ones. CloneMachine relies on this so a clone
	/// never shares list instances with its source.
	/// </summary>
	private void InitializeLists()
	{
		supportprofiles = new List<SupportProfile>();
		printprofiles = new List<PrintProfile>();
		exportfiles = new List<MachineExportFile>();
		customvalues = new List<MachineCustomValues>();
		nestareas = new List<NestArea>();
	}

	/// <summary>
	/// Copies the machine for reuse. The clone gets a new Id, Default is cleared, and each child is
	/// copied with the new owner Id.
	/// </summary>
	public Machine CloneMachine()
	{
		// MemberwiseClone is shallow, so arrays such as Image and PlatformStl are shared
		// references between the source and the clone until one side assigns a new array.
		Machine machine = (Machine)MemberwiseClone();
		// Without this step the clone would add copies into the source machine's own lists, which
		// MemberwiseClone shares by reference.
		machine.InitializeLists();
		// The new Id is set before the loops, so every copied child takes it as owner key.
		machine.Id = Guid.NewGuid();
		machine.Default = false;
		foreach (MachineCustomValues customvalue in customvalues)
		{
			machine.customvalues.Add(customvalue.CloneForMachine(machine.Id));
		}
		foreach (MachineExportFile exportfile in exportfiles)
		{
			machine.exportfiles.Add(exportfile.CopyWithFileName(machine.Id, string.Empty));
		}
		foreach (SupportProfile supportprofile in supportprofiles)
		{
			machine.supportprofiles.Add(supportprofile.Duplicate(machine.Id, false, string.Empty));
		}
		foreach (PrintProfile printprofile in printprofiles)
		{
			// The print profile copy receives both the source and the target machine.
			machine.printprofiles.Add(printprofile.CloneForMachine(this, machine, false, string.Empty));
		}
		foreach (NestArea nestarea in nestareas)
		{
			machine.nestareas.Add(nestarea.CloneForMachine(machine.Id));
		}
		return machine;
	}

	/// <summary>
	/// Run before the machine is stored. It writes the platform mesh and mask payloads to files,
	/// truncates LastUpdated and syncs custom values into each print profile.
	/// </summary>
	public void PrepareForSave()
	{
		// Runs only when both a file name and a payload are present; a payload without a name
		// stays inline.
		if (!string.IsNullOrEmpty(PlatformStlFileName) && !string.IsNullOrEmpty(PlatformStlBase64))
		{
			byte[] bytes = Convert.FromBase64String(PlatformStlBase64);
			string platformStlPath = GetPlatformStlPath();
			// Rejects names that resolve outside the data folder. For example, a data folder of
			// C:\Data with the name ..\x.stl resolves to C:\x.stl, so InvalidDataException is
			// thrown before anything is written.
			if (!IsInsideDataFolder(platformStlPath))
			{
				throw new InvalidDataException();
			}
			File.WriteAllBytes(platformStlPath, bytes);
			// The payload is cleared only after File.WriteAllBytes succeeds, so a failed write
			// leaves the base64 in place.
			PlatformStlBase64 = null;
			PlatformStl = null;
		}
		if (!string.IsNullOrEmpty(MaskImageBase64) && !string.IsNullOrEmpty(LightMaskServer))
		{
			byte[] bytes2 = Convert.FromBase64String(MaskImageBase64);
			// The mask file path comes from HeatmapRenderer.CreateKey with a string table key and
			// this Id, so each machine gets its own mask path.
			string text = HeatmapRenderer.CreateKey(EncodedStringTable.LookupString(-2032643245), Id);
			File.WriteAllBytes(text, bytes2);
			LightMaskCustomPath = text;
			MaskImageBase64 = null;
			LightMaskServer = null;
		}
		DateTime lastUpdated = LastUpdated;
		// Subtracting the millisecond component gives whole-second precision; 12:00:00.750 becomes
		// 12:00:00.000.
		LastUpdated = lastUpdated.AddMilliseconds(-LastUpdated.Millisecond);
		// Each profile syncs its custom values against this machine after the file fields are
		// settled.
		foreach (PrintProfile printprofile in printprofiles)
		{
			printprofile.SyncCustomValues(this);
		}
	}

	/// <summary>
	/// Joins the data folder, one separator and PlatformStlFileName. The result has no containment
	/// check; PrepareForSave adds that.
	/// </summary>
	public string GetPlatformStlPath()
	{
		string text = AppStartup.GetDataFolder() + FileSystemHelper.GetSeparator();
		return text + PlatformStlFileName;
	}

	/// <summary>
	/// Compares fully resolved paths so that segments such as .. are collapsed first. The
	/// comparison ignores case, and the length test rejects the data folder itself.
	/// </summary>
	private static bool IsInsideDataFolder(string path)
	{
		string baseFolder = Path.GetFullPath(AppStartup.GetDataFolder() + FileSystemHelper.GetSeparator());
		string fullPath = Path.GetFullPath(path);
		return fullPath.Length > baseFolder.Length && fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Gives the machine a fresh Id and writes it into support profiles, print profiles, export
	/// files, nest areas and custom values. customvalues and nestareas may be null and are then
	/// skipped; the other three lists must exist.
	/// </summary>
	public void AssignOwnerIds()
	{
		// Unlike CloneMachine, this re-keys the existing children in place under a new Id.
		Id = Guid.NewGuid();
		foreach (SupportProfile supportprofile in supportprofiles)
		{
			supportprofile.SMachineId = Id;
		}
		foreach (PrintProfile printprofile in printprofiles)
		{
			printprofile.PMachineId = Id;
		}
		foreach (MachineExportFile exportfile in exportfiles)
		{
			exportfile.FMachineId = Id;
		}
		if (nestareas != null)
		{
			for (int i = 0; i < nestareas.Count; i++)
			{
				// Nest areas are replaced by clones carrying the new Id, while the three lists
				// above are edited in place.
				nestareas[i] = nestareas[i].CloneForMachine(Id);
			}
		}
		if (customvalues == null)
		{
			return;
		}
		foreach (MachineCustomValues customvalue in customvalues)
		{
			customvalue.VMachineId = Id;
		}
	}

	/// <summary>
	/// Guarantees at least one print profile and one support profile. Null lists are created first,
	/// and the support profile takes the current Id.
	/// </summary>
	public void EnsureProfiles()
	{
		if (printprofiles == null)
		{
			printprofiles = new List<PrintProfile>();
		}
		if (printprofiles.Count == 0)
		{
			printprofiles.Add(new PrintProfile(this));
		}
		if (supportprofiles == null)
		{
			supportprofiles = new List<SupportProfile>();
		}
		if (supportprofiles.Count == 0)
		{
			supportprofiles.Add(new SupportProfile(Id));
		}
	}

	/// <summary>
	/// Returns string.Empty when every check passes, otherwise the localized message for the first
	/// failure. The order is enums, supported slice format, support profiles, then export files.
	/// EnsureProfiles runs first and may add profiles as a side effect.
	/// </summary>
	public string Validate()
	{
		EnsureProfiles();
		// Enum.IsDefined catches integer values that no member of the enum declares, which a cast
		// or stored number can still produce.
		if (!Enum.IsDefined(typeof(MachineType), Type))
		{
			return LocalizedStrings.LocalizedText0692();
		}
		if (!Enum.IsDefined(typeof(SliceFormat), SliceFormatId))
		{
			return LocalizedStrings.LocalizedText0692();
		}
		if (!Enum.IsDefined(typeof(GCodeEndOfLineChar), GCodeLineEnding))
		{
			return LocalizedStrings.LocalizedText0692();
		}
		// A declared SliceFormat can still fail here when ColorPalette does not list it as
		// supported; that failure has its own message.
		if (!ColorPalette.SupportedSliceFormats.Contains(SliceFormatId))
		{
			return LocalizedStrings.LocalizedText1463();
		}
		foreach (SupportProfile supportprofile in supportprofiles)
		{
			if (!Enum.IsDefined(typeof(PointSampling), supportprofile.PointSampling))
			{
				return LocalizedStrings.LocalizedText0692();
			}
			if (!Enum.IsDefined(typeof(SupportStructureType), supportprofile.SupportStructureType))
			{
				return LocalizedStrings.LocalizedText0692();
			}
		}
		foreach (MachineExportFile exportfile in exportfiles)
		{
			if (!Enum.IsDefined(typeof(MachineExportFileType), exportfile.FTypeId))
			{
				return LocalizedStrings.LocalizedText0692();
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Thumbnail without the edit icon or badge. The star for the default machine is still drawn
	/// when size is not 150.
	/// </summary>
	public SKBitmap GetThumbnail(int size)
	{
		return RenderImage(size, false, false);
	}

	/// <summary>
	/// Returns a square bitmap the caller owns. At size 150 the decoded or default image comes back
	/// unscaled and without overlays. Any other size is drawn onto a blank square and gets the
	/// overlays.
	/// </summary>
	public SKBitmap RenderImage(int size, bool showEditIcon, bool showBadge)
	{
		SKBitmap sKBitmap = null;
		if (Image != null)
		{
			sKBitmap = SKBitmap.Decode(Image);
		}
		else
		{
			sKBitmap = CreateDefaultImage(Type, size);
		}
		// 150 matches the size EncodePreviewPng stores, so no rescale is needed. The early return
		// also skips the edit icon, star and badge.
		if (size == 150)
		{
			return sKBitmap;
		}
		SKBitmap sKBitmap2 = DrawingHelpers.CreateBlankBitmap(size, size);
		using (SKCanvas sKCanvas = new SKCanvas(sKBitmap2))
		using (SKPaint sKPaint = new SKPaint())
		{
			sKPaint.FilterQuality = SKFilterQuality.High;
			sKPaint.IsAntialias = true;
			// Stretches the source into the full square with high filter quality, whatever its
			// aspect ratio.
			sKCanvas.DrawBitmap(sKBitmap, new SKRect(0f, 0f, size, size), sKPaint);
			if (showEditIcon)
			{
				SKBitmap sKBitmap3 = IconCache.GetIcon(typeof(CurveDemoPage), null);
				// The edit icon sits in the bottom-right corner, inset 3 pixels on the far sides.
				SKRect device = new SKRect(size - sKBitmap3.Width, size - sKBitmap3.Height, (float)size - 3f, (float)size - 3f);
				sKCanvas.DrawBitmap(sKBitmap3, device, sKPaint);
			}
			if (Default)
			{
				SKBitmap sKBitmap4 = IconCache.GetIcon(typeof(StarShape), null);
				// The star sits top-right. For size 64 and a 16-pixel icon, the rectangle runs
				// from (48, 3) to (61, 16), squeezing the icon by 3 pixels each way.
				SKRect device2 = new SKRect(size - sKBitmap4.Width, 3f, (float)size - 3f, (float)(3 + sKBitmap4.Height) - 3f);
				sKCanvas.DrawBitmap(sKBitmap4, device2, sKPaint);
			}
			if (showBadge)
			{
				bool flag = false;
				// An available machine update takes precedence; the flag stops Badge from being
				// drawn on top of that label.
				if (SceneState.IsMachineUpdateAvailable(this))
				{
					DrawingHelpers.DrawLabel(sKCanvas, LocalizedStrings.ResourceText0602(), 5f, 10f, 3f, ColorPalette.GetLabelFont(LocalizedStrings.ResourceText0602()), SKColors.White, ColorPalette.GetLabelShadowColor());
					flag = true;
				}
				if (!string.IsNullOrEmpty(Badge) && !flag)
				{
					DrawingHelpers.DrawLabel(sKCanvas, Badge, 5f, 10f, 3f, ColorPalette.GetLabelFont(Badge), SKColors.White, ColorPalette.GetLabelShadowColor());
				}
			}
		}
		// The source bitmap is disposed here only because it was copied into the new square; the
		// early return above hands it over instead.
		sKBitmap.Dispose();
		return sKBitmap2;
	}

	/// <summary>
	/// Encodes the default type icon at 150 pixels as PNG with quality 100; the typed constructor
	/// stores the result in Image.
	/// </summary>
	public byte[] EncodePreviewPng(MachineType type)
	{
		SKBitmap sKBitmap = CreateDefaultImage(type, 150);
		using MemoryStream memoryStream = new MemoryStream();
		sKBitmap.Encode(SKEncodedImageFormat.Png, 100).SaveTo(memoryStream);
		return memoryStream.ToArray();
	}

	/// <summary>
	/// DLP gets one icon, SLA and DLPSLA share another, and every other type, inkjet included, gets
	/// a third. When IconCache returns null, a blank bitmap of the requested size is used.
	/// </summary>
	public static SKBitmap CreateDefaultImage(MachineType type, int size)
	{
		SKBitmap sKBitmap = null;
		if (type == MachineType.DLP)
		{
			sKBitmap = IconCache.GetIcon(typeof(PlotIconPainter), size);
		}
		else if (type == MachineType.SLA)
		{
			sKBitmap = IconCache.GetIcon(typeof(PrinterIcon), size);
		}
		else if (type == MachineType.DLPSLA)
		{
			sKBitmap = IconCache.GetIcon(typeof(PrinterIcon), size);
		}
		else
		{
			sKBitmap = IconCache.GetIcon(typeof(DocumentIcon), size);
		}
		if (sKBitmap == null)
		{
			return new SKBitmap(size, size);
		}
		return sKBitmap;
	}

	/// <summary>
	/// Replaces each character that Path.GetInvalidFileNameChars reports for the current platform
	/// with a hyphen. For example, a name containing a slash gets a hyphen in that place.
	/// </summary>
	public string GetSafeFileName()
	{
		string text = Name;
		char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
		foreach (char oldChar in invalidFileNameChars)
		{
			text = text.Replace(oldChar, '-');
		}
		return text;
	}

	/// <summary>
	/// Writes a copy of this machine to path as XML and returns path. The copy has a new Id and
	/// Default cleared, and only print profiles marked PCanExport are included.
	/// </summary>
	public string ExportXml(string path)
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(Machine));
		Machine machine = CloneMachine();
		machine.Name = Name;
		// The filtered list holds this machine's own profile objects, not the clone's copies.
		List<PrintProfile> list = new List<PrintProfile>();
		foreach (PrintProfile printprofile in printprofiles)
		{
			if (printprofile.PCanExport)
			{
				list.Add(printprofile);
			}
		}
		machine.printprofiles = list;
		// A machine with no exportable profiles still gets one newly created profile with a string
		// table name, so the exported file contains at least one print profile.
		if (list.Count == 0)
		{
			PrintProfile printProfile = new PrintProfile(machine);
			printProfile.PName = EncodedStringTable.LookupString(-2032643166);
			machine.printprofiles.Add(printProfile);
		}
		using (XmlWriter writer = XmlWriter.Create(path, XmlAndTextHelper.CreateWriterSettings()))
		{
			xmlSerializer.Serialize(writer, machine);
			writer.Close();
		}
		return path;
	}

	/// <summary>
	/// Millimetres per pixel in each axis. For example, 96 / 1920 and 54 / 1080 both give 0.05.
	/// </summary>
	public Vector22 GetPixelSize()
	{
		return new Vector22(SizeX / (float)PixelsX, SizeY / (float)PixelsY);
	}

	public IntPair GetResolution()
	{
		return new IntPair(PixelsX, PixelsY);
	}

	/// <summary>
	/// Converts millimetres to inches by multiplying by 1/25.4. For example, 96 mm is about 3.78
	/// inches, and 1920 pixels over that gives about 508 pixels per inch.
	/// </summary>
	public Vector22 GetPixelsPerInch()
	{
		float num = SizeX * (1f / 25.4f);
		float num2 = SizeY * (1f / 25.4f);
		return new Vector22((float)PixelsX / num, (float)PixelsY / num2);
	}

	/// <summary>
	/// Scales GetPixelSize by 1000, so 0.05 mm becomes 50 microns.
	/// </summary>
	public Vector22 GetPixelSizeMicrons()
	{
		float factor = 1000f;
		return factor * GetPixelSize();
	}

	/// <summary>
	/// Computes the width of a rectangle turned 45 degrees, (width + height) / sqrt(2) truncated,
	/// and moves it to the nearest multiple of 4. A tie goes up, and a value already divisible by 4
	/// comes back unchanged.
	/// </summary>
	public static int RoundToMultipleOf4(int width, int height)
	{
		// For 1920 and 1080 this gives 1357.65 + 763.68, which truncates to 2121.
		int num = (int)((float)width / (float)Math.Sqrt(2.0) + (float)height / (float)Math.Sqrt(2.0));
		int num2 = 0;
		int num3 = num;
		// Counts steps down to a multiple of 4; for 2121 that is one step, to 2120.
		while (num3 % 4 > 0)
		{
			num3--;
			num2++;
		}
		int num4 = 0;
		int num5 = num;
		// Counts steps up; for 2121 that is three steps, to 2124. At 2122 both counts are 2, and
		// the comparison below then returns 2124.
		while (num5 % 4 > 0)
		{
			num5++;
			num4++;
		}
		if (num4 > num2)
		{
			return num3;
		}
		return num5;
	}

	/// <summary>
	/// Reads the sizes from the active machine in SceneState, not from this instance. For 96 and 54
	/// it returns about 67.88 + 38.18 = 106.07.
	/// </summary>
	public float GetDiagonalSum()
	{
		return SceneState.GetMachine().SizeX / (float)Math.Sqrt(2.0) + SceneState.GetMachine().SizeY / (float)Math.Sqrt(2.0);
	}

	/// <summary>
	/// Build rectangle centred on zero. The dead zone check uses the active machine's flag, while
	/// the margins come from this instance.
	/// </summary>
	public BoundingBox3 GetBuildArea()
	{
		if (SceneState.GetMachine().SectionDeadZone)
		{
			// For example, with a 96 mm width and DeadzoneXmin = 2, min X is -48 + 2 = -46.
			Vector22 min = new Vector22((0f - SizeX) / 2f + DeadzoneXmin, (0f - SizeY) / 2f + DeadzoneYmin);
			Vector22 max = new Vector22(SizeX / 2f - DeadzoneXmax, SizeY / 2f - DeadzoneYmax);
			return new BoundingBox3(min, max);
		}
		Vector22 min2 = new Vector22((0f - SizeX) / 2f, (0f - SizeY) / 2f);
		Vector22 max2 = new Vector22(SizeX / 2f, SizeY / 2f);
		return new BoundingBox3(min2, max2);
	}

	/// <summary>
	/// False for an empty or null path without touching the disk; otherwise the result is whether
	/// the file exists now.
	/// </summary>
	public bool HasLightMaskFile()
	{
		if (string.IsNullOrEmpty(LightMaskCustomPath))
		{
			return false;
		}
		return File.Exists(LightMaskCustomPath);
	}

	/// <summary>
	/// Length of the vector (0, 3 * SizeY, SizeZ) of the active machine. For 54 and 150 that is
	/// sqrt(162^2 + 150^2), about 220.8.
	/// </summary>
	public float GetAxisLabelOffset()
	{
		return new Vector33(0f, 3f * SceneState.GetMachine().SizeY, SceneState.GetMachine().SizeZ).Length();
	}

	/// <summary>
	/// Draws a platform preview into a new bitmap: a gradient panel with a grid, dead zone strips,
	/// a border, centred watermark text, the origin axes and, outside slice mode, size labels. In
	/// slice mode the result is instead flipped, and optionally turned into a diamond.
	/// </summary>
	public static SKBitmap RenderBucketSlice(int size, bool flipX, bool flipY, double sizeX, double sizeY, int pixelsX, int pixelsY, bool showDeadZone, float deadzoneXmin, float deadzoneXmax, float deadzoneYmin, float deadzoneYmax, float originX, float originY, int mode, bool forSlice, bool diamondShape, float maxSize)
	{
		// Uses a 10% margin and an 80% panel width, with the panel height scaled by sizeY / sizeX.
		// For size 500, 96 and 54 that gives a margin of 50, a 400 x 225 panel and a bitmap height
		// of 325.
		float num = 0.1f * (float)size;
		float num2 = 0.8f * (float)size;
		float num3 = num2 * (float)(sizeY / sizeX);
		int num4 = (int)(num3 + 2f * num);
		// When the height exceeds maxSize, everything is scaled by maxSize / height. With height
		// 325 and maxSize 300, the factor is about 0.923 and the width drops to 461.
		if ((float)num4 > maxSize)
		{
			float num5 = maxSize / (float)num4;
			int num6 = (int)(num5 * (float)size);
			size = num6;
			int num7 = (int)(num5 * (float)num4);
			num4 = num7;
			float num8 = num5 * num;
			num = num8;
			float num9 = num5 * num2;
			num2 = num9;
			float num10 = num5 * num3;
			num3 = num10;
		}
		SKBitmap sKBitmap = DrawingHelpers.CreateBlankBitmap(size, num4);
		// Grid spacing is one thirtieth of the panel width, three times coarser for slice output.
		float num11 = num2 / 30f;
		if (forSlice)
		{
			num11 *= 3f;
		}
		using (SKCanvas sKCanvas = new SKCanvas(sKBitmap))
		{
			sKCanvas.Clear(SKColors.White);
			using (SKPaint sKPaint = new SKPaint())
			{
				sKPaint.Shader = SKShader.CreateLinearGradient(new SKPoint((int)(num - 1f), 0f), new SKPoint((int)(num2 + num + 1f), 0f), new SKColor[2]
				{
					new SKColor(47, 153, 190),
					new SKColor(105, 186, 214)
				}, new float[2] { 0f, 1f }, SKShaderTileMode.Repeat);
				// SKCanvas.DrawRect here takes x, y, width and height, so the panel starts at the
				// margin in both axes.
				sKCanvas.DrawRect(num, num, num2, num3, sKPaint);
			}
			using (SKPaint sKPaint2 = new SKPaint())
			{
				sKPaint2.IsAntialias = true;
				sKPaint2.Color = new SKColor(125, 206, 234);
				for (float num12 = num; num12 < num + num3; num12 += num11)
				{
					sKCanvas.DrawLine(num, num12, num + num2, num12, sKPaint2);
				}
				for (float num13 = num; num13 < num + num2; num13 += num11)
				{
					sKCanvas.DrawLine(num13, num, num13, num + num3, sKPaint2);
				}
			}
			if (showDeadZone)
			{
				using SKPaint sKPaint3 = new SKPaint();
				sKPaint3.IsAntialias = true;
				sKPaint3.Color = SKColors.LightGray;
				sKPaint3.Style = SKPaintStyle.Fill;
				// Each nonzero margin becomes a grey strip scaled by margin / size. Xmin is drawn
				// on the left, Xmax on the right, Ymin at the bottom and Ymax at the top, because
				// canvas Y grows downward.
				if (deadzoneXmin != 0f)
				{
					float num14 = (float)(deadzoneXmin / sizeX) * num2;
					sKCanvas.DrawRect(num, num, num14, num3, sKPaint3);
				}
				if (deadzoneXmax != 0f)
				{
					float num15 = (float)(deadzoneXmax / sizeX) * num2;
					sKCanvas.DrawRect(num + num2 - num15, num, num15, num3, sKPaint3);
				}
				if (deadzoneYmin != 0f)
				{
					float num16 = (float)(deadzoneYmin / sizeY) * num3;
					sKCanvas.DrawRect(num, num + num3 - num16, num2, num16, sKPaint3);
				}
				if (deadzoneYmax != 0f)
				{
					float num17 = (float)(deadzoneYmax / sizeY) * num3;
					sKCanvas.DrawRect(num, num, num2, num17, sKPaint3);
				}
			}
			using (SKPaint sKPaint4 = new SKPaint())
			{
				sKPaint4.Style = SKPaintStyle.Stroke;
				sKPaint4.Color = SKColors.Black;
				sKPaint4.IsAntialias = true;
				sKCanvas.DrawRect(num, num, num2, num3, sKPaint4);
			}
			using (SKPaint sKPaint5 = new SKPaint())
			{
				sKPaint5.Color = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue, 128);
				sKPaint5.TextSize = 64f;
				if (forSlice)
				{
					sKPaint5.TextSize = 32f;
				}
				SKRect bounds = SKRect.Empty;
				sKPaint5.MeasureText(EncodedStringTable.LookupString(-2032477219));
				sKPaint5.TextAlign = SKTextAlign.Center;
				sKPaint5.IsAntialias = true;
				sKCanvas.DrawText(EncodedStringTable.LookupString(-2032477219), num + num2 / 2f - bounds.Width / 2f, num + num3 / 2f - bounds.Height / 2f - bounds.MidY, sKPaint5);
			}
			using (SKPaint p = new SKPaint())
			{
				// Maps the origin into canvas space. Zero lands at the panel centre, and -SizeX/2
				// lands on the left edge. Y is negated because canvas Y grows downward.
				float val = (float)(originX / sizeX) * num2 + num2 / 2f + num;
				float val2 = (float)((0f - originY) / sizeY) * num3 + num3 / 2f + num;
				// Axis length is the margin minus 6, but at least 30 pixels; Y is drawn upward and
				// X to the right.
				float num18 = Math.Max(num - 6f, 30f);
				p.IsAntialias = true;
				p.StrokeWidth = 4f;
				p.Color = ColorPalette.AxisYColor();
				sKCanvas.DrawLine(val, val2, val, val2 - num18, p);
				p.Color = ColorPalette.AxisXColor();
				sKCanvas.DrawLine(val, val2, val + num18, val2, p);
			}
			if (!forSlice)
			{
				string text = sizeX.ToString(EncodedStringTable.LookupString(-2032503455)) + EncodedStringTable.LookupString(-2032500861);
				string text2 = string.Empty;
				// Modes 0 and 2 add the pixel count and the pixel pitch in microns. For example,
				// 1000 * 96 / 1920 = 50.
				if (mode == 0 || mode == 2)
				{
					text = text + EncodedStringTable.LookupString(-2032513257) + pixelsX.ToString() + EncodedStringTable.LookupString(-2032643187);
					double num21 = 1000.0 * sizeX / (double)pixelsX;
					text2 = num21.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032643194);
				}
				DrawingHelpers.DrawPaddedLabel(sKCanvas, text, num + num2 / 2f, num, 8f, ColorPalette.GetLabelFont(text), SKColors.White, SKColors.Black, 0f);
				if (!string.IsNullOrEmpty(text2))
				{
					DrawingHelpers.DrawPaddedLabel(sKCanvas, text2, num + num2 / 2f, num + ColorPalette.GetFontHeight() + 10f, 8f, ColorPalette.GetLabelFont(text2), SKColors.White, SKColors.Black, 0f);
				}
				string text3 = sizeY.ToString(EncodedStringTable.LookupString(-2032503455)) + EncodedStringTable.LookupString(-2032500861);
				string text4 = string.Empty;
				if (mode == 0 || mode == 2)
				{
					text3 = text3 + EncodedStringTable.LookupString(-2032513257) + pixelsY.ToString() + EncodedStringTable.LookupString(-2032643187);
					text4 = (1000.0 * sizeY / (double)pixelsY).ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032643194);
				}
				float num22 = num + num3 / 2f;
				// For panels taller than wide, the Y label moves up to one third of the height.
				if (num3 > num2)
				{
					num22 = num + num3 / 3f;
				}
				DrawingHelpers.DrawLabel(sKCanvas, text3, num / 2f, num22, 8f, ColorPalette.GetLabelFont(text3), SKColors.White, SKColors.Black);
				if (!string.IsNullOrEmpty(text4))
				{
					DrawingHelpers.DrawLabel(sKCanvas, text4, num / 2f, num22 + ColorPalette.GetFontHeight() + 10f, 8f, ColorPalette.GetLabelFont(text4), SKColors.White, SKColors.Black);
				}
			}
		}
		if (forSlice)
		{
			if (flipX)
			{
				DrawingHelpers.FlipHorizontal(sKBitmap);
			}
			if (flipY)
			{
				DrawingHelpers.FlipVertical(sKBitmap);
			}
			if (diamondShape)
			{
				// The diamond canvas side is (height + width) / sqrt(2). For a 461 x 300 bitmap
				// that is about 538, before the result is resized to maxSize square.
				int val3 = (int)((double)(sKBitmap.Height + sKBitmap.Width) / Math.Sqrt(2.0));
				SKBitmap sKBitmap2 = DrawingHelpers.CreateBlankBitmap(val3, val3);
				using (SKCanvas sKCanvas2 = new SKCanvas(sKBitmap2))
				{
					sKCanvas2.Clear(SKColors.Black);
					sKCanvas2.RotateDegrees(45f);
					// After the 45-degree rotation the source is offset by half its height so it
					// lands inside the square canvas.
					int x = (int)((float)sKBitmap.Height / 2f);
					sKCanvas2.DrawBitmap(sKBitmap, new SKPoint(x, -x));
				}
				sKBitmap = DrawingHelpers.ResizeBitmap(sKBitmap2, (int)maxSize, (int)maxSize);
			}
		}
		return sKBitmap;
	}

	/// <summary>
	/// The dead zone check here reads the active machine in SceneState; the height, min and max
	/// helpers below use this instance's own flag.
	/// </summary>
	public float GetUsableWidth()
	{
		if (SceneState.GetMachine().SectionDeadZone)
		{
			return SizeX - DeadzoneXmin - DeadzoneXmax;
		}
		return SizeX;
	}

	public float GetUsableHeight()
	{
		if (SectionDeadZone)
		{
			return SizeY - DeadzoneYmin - DeadzoneYmax;
		}
		return SizeY;
	}

	public float GetMaxX()
	{
		if (SectionDeadZone)
		{
			return SizeX / 2f - DeadzoneXmax;
		}
		return SizeX / 2f;
	}

	public float GetMaxY()
	{
		if (SectionDeadZone)
		{
			return SizeY / 2f - DeadzoneYmax;
		}
		return SizeY / 2f;
	}

	public float GetMinX()
	{
		if (SectionDeadZone)
		{
			return (0f - SizeX) / 2f + DeadzoneXmin;
		}
		return (0f - SizeX) / 2f;
	}

	public float GetMinY()
	{
		if (SectionDeadZone)
		{
			return (0f - SizeY) / 2f + DeadzoneYmin;
		}
		return (0f - SizeY) / 2f;
	}

	public Vector22 GetMinCorner()
	{
		if (SceneState.GetMachine().SectionDeadZone)
		{
			return new Vector22((0f - SizeX) / 2f + DeadzoneXmin, (0f - SizeY) / 2f + DeadzoneYmin);
		}
		return new Vector22((0f - SizeX) / 2f, (0f - SizeY) / 2f);
	}

	public Vector22 GetMaxCorner()
	{
		if (SceneState.GetMachine().SectionDeadZone)
		{
			return new Vector22(SizeX / 2f - DeadzoneXmax, SizeY / 2f - DeadzoneYmax);
		}
		return new Vector22(SizeX / 2f, SizeY / 2f);
	}

	public Vector22 GetPlatformSize()
	{
		return new Vector22(SizeX, SizeY);
	}

	/// <summary>
	/// Returns half the usable width and half the usable height, but the full SizeZ.
	/// </summary>
	public Vector33 GetUsableVolume()
	{
		return new Vector33(GetUsableWidth() / 2f, GetUsableHeight() / 2f, SizeZ);
	}

	/// <summary>
	/// Full usable width and height plus the full SizeZ.
	/// </summary>
	public Vector33 GetPlatformVolume()
	{
		return new Vector33(GetUsableWidth(), GetUsableHeight(), SizeZ);
	}

	/// <summary>
	/// True when any margin is positive; zero and negative margins count as unset.
	/// </summary>
	public bool IsDeadZoneSet()
	{
		if (!(DeadzoneXmax > 0f) && !(DeadzoneXmin > 0f) && !(DeadzoneYmax > 0f))
		{
			return DeadzoneYmin > 0f;
		}
		return true;
	}

	/// <summary>
	/// Builds a flat plate mesh the size of the platform, thickness deep below z = 0. It can punch
	/// a centred grid of 12-sided holes and write the mesh as an stlc archive in the data folder.
	/// Returns string.Empty on success, otherwise a localized error text with the exception
	/// message.
	/// </summary>
	public string GenerateInkjetSupports(bool addHoles, float thickness, int holesX, int holesY, float holeDiameter, float spacingX, float spacingY)
	{
		try
		{
			List<Vector22> list = new List<Vector22>();
			// Top of the plate is z = 0; the bottom sits at -thickness.
			float num = 0f;
			float num2 = SizeX / 2f;
			float num3 = SizeY / 2f;
			list.Add(new Vector22(0f - num2, 0f - num3));
			list.Add(new Vector22(num2, 0f - num3));
			list.Add(new Vector22(num2, num3));
			list.Add(new Vector22(0f - num2, num3));
			List<List<Vector22>> list2 = new List<List<Vector22>>();
			list2.Add(list);
			List<List<Vector22>> list3 = new List<List<Vector22>>();
			list3.Add(list);
			List<List<Vector22>> list4 = new List<List<Vector22>>();
			if (addHoles)
			{
				if (holesX > 0 && holesY > 0)
				{
					// Offsets centre the hole grid. For SizeX 96, 4 holes and 20 mm spacing, (96 -
					// 60) / 2 = 18, giving centres at -30, -10, 10 and 30.
					float num4 = (SizeX - (float)(holesX - 1) * spacingX) / 2f;
					float num5 = (SizeY - (float)(holesY - 1) * spacingY) / 2f;
					for (int i = 0; i < holesX; i++)
					{
						for (int j = 0; j < holesY; j++)
						{
							float num6 = num4 + (float)i * spacingX - num2;
							float num7 = num5 + (float)j * spacingY - num3;
							// A hole is added only when its centre does not classify as 'o'
							// against the outer rectangle.
							if (GeometryHelpers2.ClassifyPointInPolygon(list, new Vector22(num6, num7)) != 'o')
							{
								list4.Add(GeometryHelpers2.GenerateCirclePoints(new Vector22(num6, num7), holeDiameter / 2f, 12, false));
							}
						}
					}
					if (list4.Count > 0)
					{
						list2.AddRange(list4);
						list3.AddRange(list4);
					}
				}
			}
			List<Triangle6> list5 = new List<Triangle6>();
			// The bottom and top caps are built from the rectangle plus all holes, with opposite
			// boolean flags.
			List<Triangle6> list6 = MeshBuilder2.BuildTriangles(list3, num - thickness, true, 5000f);
			List<Triangle6> list7 = MeshBuilder2.BuildTriangles(list2, num, false, 5000f);
			// The outer side wall joins the bottom ring to the top ring.
			List<Triangle6> collection = TriangleFactory.StitchRings(TriangleFactory.LiftToZ(list, num - thickness), TriangleFactory.LiftToZ(list, num), false);
			list5.AddRange(list7);
			list5.AddRange(list6);
			list5.AddRange(collection);
			foreach (List<Vector22> item in list4)
			{
				// Hole walls are stitched from top to bottom with the flag set, the reverse of the
				// outer wall's order.
				List<Triangle6> collection2 = TriangleFactory.StitchRings(TriangleFactory.LiftToZ(item, num), TriangleFactory.LiftToZ(item, num - thickness), true);
				list5.AddRange(collection2);
			}
			Mesh mesh = new Mesh(SceneState.GetSettings().NodeColor, list5);
			StlcBinaryExporter exporter = new StlcBinaryExporter(null, null, mesh, EncodedStringTable.LookupString(-2032643173), false);
			using (MemoryStream stlStream = exporter.BuildArchive())
			{
				string text = EncodedStringTable.LookupString(-2032643090);
				Guid guid = Id;
				string text2 = text + guid.ToString() + EncodedStringTable.LookupString(-2032513144);
				// The file name is set before the write; if any step fails, the catch block below
				// resets it to empty.
				PlatformStlFileName = text2;
				using FileStream destination = new FileStream(GetPlatformStlPath(), FileMode.Create);
				stlStream.WriteTo(destination);
			}
		}
		catch (Exception e)
		{
			PlatformStlFileName = string.Empty;
			return LocalizedStrings.LocalizedText2032498936() + EncodedStringTable.LookupString(-2032513792) + e.Message;
		}
		return string.Empty;
	}

	/// <summary>
	/// Clears Default on every other machine in the settings list, then toggles this one. Calling
	/// it on the current default therefore leaves no machine as default.
	/// </summary>
	public void SetAsDefault()
	{
		foreach (Machine item in SceneState.GetSettings().Machines2.Where(IsOtherMachine))
		{
			item.Default = false;
		}
		Default = !Default;
	}

	/// <summary>
	/// Clears every other print profile and toggles the matching one. An Id that matches nothing
	/// clears all defaults.
	/// </summary>
	public void SetDefaultPrintProfile(Guid profileId)
	{
		foreach (PrintProfile printprofile in printprofiles)
		{
			if (printprofile.PId != profileId)
			{
				printprofile.Default = false;
				continue;
			}
			printprofile.Default = !printprofile.Default;
		}
	}

	/// <summary>
	/// Same toggle rule as SetDefaultPrintProfile, applied to support profiles by SId.
	/// </summary>
	public void SetDefaultSupportProfile(Guid profileId)
	{
		foreach (SupportProfile supportprofile in supportprofiles)
		{
			if (supportprofile.SId != profileId)
			{
				supportprofile.Default = false;
				continue;
			}
			supportprofile.Default = !supportprofile.Default;
		}
	}

	/// <summary>
	/// Collects the non-empty keys from the five custom setting slots of every print profile.
	/// Duplicates are dropped with case-sensitive string equality, and first-seen order is kept.
	/// </summary>
	public List<string> GetCustomSettingKeys()
	{
		List<string> list = new List<string>();
		foreach (PrintProfile printprofile in printprofiles)
		{
			if (!string.IsNullOrEmpty(printprofile.CustomSetting1Key) && !list.Contains(printprofile.CustomSetting1Key))
			{
				list.Add(printprofile.CustomSetting1Key);
			}
			if (!string.IsNullOrEmpty(printprofile.CustomSetting2Key) && !list.Contains(printprofile.CustomSetting2Key))
			{
				list.Add(printprofile.CustomSetting2Key);
			}
			if (!string.IsNullOrEmpty(printprofile.CustomSetting3Key) && !list.Contains(printprofile.CustomSetting3Key))
			{
				list.Add(printprofile.CustomSetting3Key);
			}
			if (!string.IsNullOrEmpty(printprofile.CustomSetting4Key) && !list.Contains(printprofile.CustomSetting4Key))
			{
				list.Add(printprofile.CustomSetting4Key);
			}
			if (!string.IsNullOrEmpty(printprofile.CustomSetting5Key) && !list.Contains(printprofile.CustomSetting5Key))
			{
				list.Add(printprofile.CustomSetting5Key);
			}
		}
		return list;
	}

	/// <summary>
	/// A quarter of the platform depth; 54 mm gives 13.5.
	/// </summary>
	public float GetQuarterSizeY()
	{
		return SizeY / 4f;
	}

	public Vector33 GetOriginVector()
	{
		return new Vector33(OriginX, OriginY, 0f);
	}

	/// <summary>
	/// Whole platform box from z = 0 to SizeZ, with no dead zone margins applied.
	/// </summary>
	public BoundingBox2 GetBuildBounds()
	{
		return new BoundingBox2(new Vector33((0f - SizeX) / 2f, (0f - SizeY) / 2f, 0f), new Vector33(SizeX / 2f, SizeY / 2f, SizeZ));
	}

	/// <summary>
	/// Uses GetMinCorner and GetMaxCorner, so whether the margins apply depends on the active
	/// machine's dead zone flag.
	/// </summary>
	public BoundingBox2 GetDeadZoneBounds()
	{
		Vector22 minCorner = GetMinCorner();
		Vector22 maxCorner = GetMaxCorner();
		Vector33 min = new Vector33(minCorner.X, minCorner.Y, 0f);
		Vector33 max = new Vector33(maxCorner.X, maxCorner.Y, SizeZ);
		return new BoundingBox2(min, max);
	}

	/// <summary>
	/// The IExtraVariableProvider implementation; a machine contributes no extra variables and each
	/// call returns a new empty list.
	/// </summary>
	public List<Expression> GetExtraVariables()
	{
		return new List<Expression>();
	}

	public static List<Expression> NewBrcList()
	{
		return new List<Expression>();
	}

	/// <summary>
	/// Starts from every declared PrintProfileCommand and removes the ones named in
	/// ButtonsPrintProfileRemoved. Empty entries are skipped, names are case-sensitive, names that
	/// do not parse are ignored, and Unknown is never removed.
	/// </summary>
	public List<PrintProfileCommand> GetPrintProfileCommands()
	{
		List<PrintProfileCommand> list = new List<PrintProfileCommand>();
		PrintProfileCommand[] source = (PrintProfileCommand[])Enum.GetValues(typeof(PrintProfileCommand));
		foreach (PrintProfileCommand item in source)
		{
			list.Add(item);
		}
		if (!string.IsNullOrEmpty(ButtonsPrintProfileRemoved))
		{
			PrintProfileCommand result = PrintProfileCommand.Unknown;
			string[] array = ButtonsPrintProfileRemoved.Split(',', StringSplitOptions.RemoveEmptyEntries);
			foreach (string value in array)
			{
				// Enum.TryParse also accepts numeric strings, so an entry such as 3 removes the
				// member with that value.
				if (Enum.TryParse<PrintProfileCommand>(value, out result) && result != PrintProfileCommand.Unknown)
				{
					list.Remove(result);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Same filtering as GetPrintProfileCommands, using ButtonsSupportProfileRemoved and
	/// SupportProfileCommand.
	/// </summary>
	public List<SupportProfileCommand> GetSupportProfileCommands()
	{
		List<SupportProfileCommand> list = new List<SupportProfileCommand>();
		SupportProfileCommand[] source = (SupportProfileCommand[])Enum.GetValues(typeof(SupportProfileCommand));
		foreach (SupportProfileCommand item in source)
		{
			list.Add(item);
		}
		if (!string.IsNullOrEmpty(ButtonsSupportProfileRemoved))
		{
			SupportProfileCommand result = SupportProfileCommand.Unknown;
			string[] array = ButtonsSupportProfileRemoved.Split(',', StringSplitOptions.RemoveEmptyEntries);
			foreach (string value in array)
			{
				if (Enum.TryParse<SupportProfileCommand>(value, out result) && result != SupportProfileCommand.Unknown)
				{
					list.Remove(result);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Filter used by SetAsDefault. It compares Id only, so a clone with a new Id counts as another
	/// machine.
	/// </summary>
	private bool IsOtherMachine(Machine machine)
	{
		return machine.Id != Id;
	}
}

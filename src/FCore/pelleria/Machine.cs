/*
 * Holds the full configuration of one printer: platform size and pixel grid, dead-zone margins,
 * export origin, slice output, G-code templates, upload and connector settings, light mask, inkjet
 * support options and per-feature rights values, together with the lists of print profiles,
 * support profiles, export files and custom values that belong to it. The typed constructor fills
 * type-specific defaults and seeds one print and one support profile. The parameterless
 * constructor, which XmlSerializer needs, only creates empty lists. Before storage, PrepareForSave
 * moves embedded Base64 platform and mask data into files, and Validate checks enum fields and
 * makes sure profiles exist. Geometry helpers turn size, pixels and margins into pitches, bounds
 * and usable areas, the SkiaSharp methods draw icons and an annotated platform preview, and
 * cloning and id reassignment keep every child's owner id pointing at its machine.
 */
using FCore.fjobV2.machineexportfiles.gcode_zaxis;
using FCore.fui.Configuration.Panels;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace FCore.pelleria
{

	[Serializable]
	[Localized("Machine")]
	public sealed partial class Machine : ProfileBase, IPrintProfile
	{

		/// <summary>
		/// Backing lists for the child collections. InitializeLists gives each of them a fresh
		/// empty list, so a newly built machine starts with empty collections rather than null
		/// ones. The public setters below still accept any value, including null.
		/// </summary>
		private List<PrintProfile> printprofileslist;
		private List<MachineExportFile> exportfileslist;
		private List<SupportProfile> supportprofileslist;
		private List<MachineCustomValues> customvalueslist;
		/// <summary>
		/// Field initializers like this one run before either constructor body. A machine built by
		/// the parameterless constructor, as XmlSerializer builds it, therefore keeps these
		/// defaults for every element the XML does not contain.
		/// </summary>
		private int materialcount = 1;
		private string userremarks;
		private string versionHistory;
		private bool isdefault;
		private Guid id;
		private Guid typeid;
		private string badge;
		private Guid userid;
		private DateTime lastupdated;
		private bool sectionGCode;
		private bool sectionslacoordinatecorrection;
		private bool sectiondeadzone;
		private bool sectionPrinterOrigin;
		private bool sectionzipoutput;
		private bool sectionotherfilesoutput;
		private bool sectionexternalprogram;
		private bool sectionnanodlp;
		private bool sectionstllinkexport;
		private bool sectionlightmask;
		private bool sectionbuildproperties;
		/// <summary>
		/// These four section flags start true on every instance. The other section flags default
		/// to false until the typed constructor or loaded data sets them.
		/// </summary>
		private bool sectionplatformsize = true;
		private bool sectionslicesetup = true;
		private bool sectionplatform3dfile = true;
		private bool archived;
		private bool active;
		private string name;
		private MachineType type;
		private byte[] image;
		private float sizeX;
		private float sizeY;
		private float sizeZ;
		private byte[] platformstl;
		/// <summary>
		/// The default platform colour text is read from the resource table when the object is
		/// created and is stored as-is.
		/// </summary>
		private string platformstlcolor = ResourceStrings.GetString(1582508818);
		private bool platformdraw = true;
		private bool platformautocenter = true;
		private string platformstlfilename;
		private string platformstlbase64;
		private string lightmaskbase64;
		private string lightmaskserver;
		private float deadzoneymin;
		private float deadzonexmin;
		private float deadzonexmax;
		private float deadzoneymax;
		private int pixelsx;
		private int pixelsy;
		private int pixelsswath;
		private float originx;
		private float originy;
		private string platformlabelxmin;
		private string platformlabelxmax;
		private string platformlabelymin;
		private string platformlabelymax;
		private bool platformusecustomlabels;
		private bool sectionplatformlabels;
		private SliceFormat slicingformatid;
		private string slicefilename;
		private string slicejobname;
		private bool sliceexportzip;
		private string zipextension;
		private bool deletefolderafterzip;
		private bool gcodeexportfordlp;
		private string gcodefilename;
		private string gcodestart;
		private string gcodelayer;
		private string gcodeend;
		private GCodeEndOfLineChar gcodeendofline;
		private string gcodelineformat;
		private bool slacoordinatecorrection;
		private string slacoordinatecorrectionX;
		private string slacoordinatecorrectionY;
		private bool externalprogram;
		private bool externalprogramsurpressquestion;
		private string externalprogrampath;
		private string externalprogramname;
		private string externalprogramarguments;
		private bool nanodlp;
		private string nanodlpipaddress;
		private StlLinkTyp stllinkfiletype;
		private string stllinkpath;
		/// <summary>
		/// The UDP ports start at 49000 and 3000 on every instance. No constructor branch changes
		/// them, so they only differ from these values when a setter or loaded data changes them.
		/// </summary>
		private int udpserverport = 49000;
		private int udpclientport = 3000;
		private bool udpuploadstartaftersliccing;
		private bool sectionudpupload;
		private bool sectionhttpupload;
		private string httpposturl;
		private string httpuploadparamname;
		private string httpuploadparamfilename;
		private bool httpuploadstartaftersliccing;
		private bool sectiondeviceconnector = true;
		private FDeviceConnectorType deviceconnectortype;
		private bool deviceconnectorstartaftersliccing;
		private bool deviceconnectorshowintoolpane;
		private string deviceconnectormachineaddress;
		private string deviceconnectorparam1;
		private string deviceconnectorparam2;
		private string deviceconnectorparam3;
		private string deviceconnectorparam4;
		private bool lightmaskactivated;
		private bool lightmaskcustom;
		private string lightmapfile_tweaked;
		private int lightmask_pts_X;
		private int lightmask_pts_Y;
		private string lightmask_values_mm;
		private string lightmask_values_bytes;
		private bool settingantialiasing3D;
		private bool settingnonlinearfilter = true;
		private bool sectionlayerthickness = true;
		private bool sectionotherprintparameters = true;
		private bool sectionmovementexposuredlp = true;
		private bool sectionmovementexposuresla = true;
		private bool settingshrinkagescaling;
		private bool settingzbleedcorrection;
		private bool settingxycorrection;
		private bool settingantialiasing;
		private bool settingpixeldimming;
		private bool settingcurvereduction;
		private bool settingcustomsettings;
		private string whitelabel;
		private bool flipx;
		private bool flipy;
		private bool forcecpuslicing;
		private string integrationguide;
		private bool diamondshapedpixels;
		private float criticalbuildangle;
		private float buildtabledistancelow;
		private float buildtabledistancehigh;
		private int required_material_ml;
		private string password;
		private bool passwordall;
		private string password_protected_tabs;
		private string buttonscprprofilesremoved;
		private string buttonscpsupportprofilesremoved;
		private string moreinformationurl;
		private InkjetType inkjettype;
		/// <summary>
		/// The inkjet values from here down are set only by initializers, so they apply to every
		/// machine type, not just inkjet ones. The typed constructor leaves all of them untouched.
		/// </summary>
		private float inkjetcircularInnerRadiusMm = 300;
		private bool inkjetcircularOutputPng = true;
		private int swathsCount = 1;
		private float swathsWidth = 65.024f;
		private int swathnozzlecout = 2560;
		private bool inkjet_add_support = true;
		private bool inkjetaddsupportpixelpostprocessor = true;
		private float inkjet_offset = 0.05f;
		private InkjetSupportShape inkjet_shape = InkjetSupportShape.Honeycomb;
		private float inkjet_holesize = 0.3f;
		private float inkjet_wallthickness = 0.1f;
		private int inkjet_coneinglayers = 20;
		private int inkjet_bottomlayers = 20;
		private int inkjet_bgcolor;
		private int inkjet_modelcolor = 255;
		private int inkjet_supportcolor = 127;
		private bool inkjetbucketenabled = true;
		private float inkjetbucketsupportwallwidth = 1f;
		private float inkjetbucketmodelwallwidth = 1f;
		private float inkjetbucketwidth = 10f;
		private int inkjetbucketcount = 8;
		private float inkjetbucketpaddinginxdirection = 1f;
		private float inkjetbucketpaddingindirection = 1f;
		private bool inkjetbucketonright = true;

		/// <summary>
		/// XmlSerializer requires a public parameterless constructor. Only the lists are created
		/// here. Id and TypeId stay Guid.Empty and every MRights value stays 0, and the remaining
		/// fields keep their initializer or type defaults until loaded data overwrites them.
		/// </summary>
		public Machine()
		{
			this.InitializeLists();
		}

		/// <summary>
		/// Builds a ready-to-use machine of the given type. Shared values are set first: build
		/// distances, the HTTP section and fresh Id and TypeId. Every rights value is then set to
		/// 1, and one if-chain raises some of them to 3 by type. A second if-chain fills platform,
		/// pixel, output and G-code defaults. A type that matches none of the branches keeps only
		/// the shared values and the initializers, and in that case the name argument is never
		/// stored.
		/// </summary>
		public Machine(MachineType type, string name)
		{
			this.InitializeLists();
			this.CriticalBuildAngle = 30f;
			this.BuildTableDistanceHigh = 10f;
			this.BuildTableDistanceLow = 5f;
			this.SectionBuildProperties = true;
			this.SectionHttpUpload = true;
			this.HttpUploadStartAfterSlicing = false;
			this.Id = Guid.NewGuid();
			this.TypeId = Guid.NewGuid();
			// Every rights property starts at 1 here, and the checks below raise selected ones to
			// 3. For example, an SLA machine ends with MRightsDlp, MRightsAntiAliasing,
			// MRightsPixelDimming, MRightsAntiAliasing3D and MRightsNonLinearFilter at 3 and all
			// the others at 1.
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

			// DLPSLA matches none of these three checks, so every rights value of a DLPSLA machine
			// stays 1.
			if (type == MachineType.DLP)
			{
				MRightsSla = 3;
			}
			else if (type == MachineType.SLA)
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

			// DLP and DLPSLA share one defaults branch. A DLPSLA machine therefore gets the same
			// 96 × 54 × 150 mm platform, 1920 × 1080 pixels, Png8 slice format and Y flip as a DLP
			// machine.
			if (type == MachineType.DLP || type == MachineType.DLPSLA)
			{
				this.whitelabel = ResourceStrings.GetString(1582502986);
				this.SizeX = 96f;
				this.SizeY = 54f;
				this.SizeZ = 150f;
				this.Active = true;
				this.Archived = false;
				this.DeadzoneYmin = 0f;
				this.DeadzoneYmax = 0f;
				this.DeadzoneXmax = 0f;
				this.DeadzoneXmin = 0f;
				this.SectionDeadZone = true;
				this.Name = name;
				this.UserId = Guid.Empty;
				
				this.OriginX = 0f;
				this.OriginY = 0f;
				this.lightmask_pts_X = 8;
				this.lightmask_pts_Y = 6;
				this.lightmask_values_bytes = string.Empty;
				this.lightmask_values_mm = string.Empty;
				this.lightmaskcustom = false;
				this.lightmapfile_tweaked = string.Empty;
				this.nanodlp = false;
				this.nanodlpipaddress = ResourceStrings.GetString(1582482401);
				this.stllinkfiletype = StlLinkTyp.Stl;
				this.stllinkpath = string.Empty;
				this.deletefolderafterzip = true;

				this.externalprogram = false;
				this.externalprogramname = string.Empty;
				this.externalprogrampath = string.Empty;

				// CreateImageBytes renders the type icon at 150 pixels and stores it as PNG bytes.
				// RenderBitmap later decodes these bytes and returns them unchanged when it is
				// asked for that same size.
				this.image = CreateImageBytes(type);
				this.pixelsswath = 0;
				// On the 96 × 54 mm platform set above, 1920 × 1080 pixels gives a pitch of
				// 96/1920 = 0.05 mm on X and 54/1080 = 0.05 mm on Y, which is 50 µm in
				// GetPixelPitchMicrons.
				this.pixelsx = 1920;
				this.pixelsy = 1080;


				this.gcodeendofline = GCodeEndOfLineChar.CRLF;
				this.gcodeend = ResourceStrings.GetString(1582482309);
				this.gcodelayer = ResourceStrings.GetString(1582482309);
				this.gcodestart = ResourceStrings.GetString(1582482309);
				this.gcodeexportfordlp = true;
				
				this.gcodefilename = ResourceStrings.GetString(1582482361);
				this.lastupdated = DateTime.Now;
				this.platformstl = null;
				this.slicefilename = ResourceStrings.GetString(1582482341);
				this.slicejobname = ResourceStrings.GetString(1582484597);
				this.slacoordinatecorrection = false;
				this.slacoordinatecorrectionX = string.Empty;
				this.slacoordinatecorrectionY = string.Empty;

				this.type = type;
				this.sectionexternalprogram = true;
				this.sectionGCode = true;
				this.sectionlightmask = true;
				this.sectionnanodlp = true;
				this.sectionotherfilesoutput = true;
				this.sectionPrinterOrigin = true;
				this.sectionslacoordinatecorrection = false;
				this.sectionstllinkexport = true;
				this.sectionzipoutput = true;
				this.sectionudpupload = true;
				this.sliceexportzip = false;
				this.zipextension = ResourceStrings.GetString(1582500348);
				this.slicingformatid = SliceFormat.Png8;
				this.flipx = false;
				this.flipy = true;

				// The start, layer and end templates are built here from resource lines. Each line
				// ends with Environment.NewLine, so the separator stored in the template follows
				// the host platform, independent of the gcodeendofline setting chosen above.
				this.gcodestart = ResourceStrings.GetString(1582484533) + Environment.NewLine;
				this.gcodestart += ResourceStrings.GetString(1582484693) + Environment.NewLine;
				this.gcodestart += ResourceStrings.GetString(1582484725) + Environment.NewLine;

				this.gcodelayer = ResourceStrings.GetString(1582484636) + Environment.NewLine;
				this.gcodelayer += ResourceStrings.GetString(1582484670) + Environment.NewLine;
				this.gcodelayer += ResourceStrings.GetString(1582484800) + Environment.NewLine;
				this.gcodelayer += ResourceStrings.GetString(1582484779) + Environment.NewLine;
				this.gcodelayer += ResourceStrings.GetString(1582484966) + Environment.NewLine;
				this.gcodelayer += ResourceStrings.GetString(1582484879) + Environment.NewLine;

				this.gcodeend = ResourceStrings.GetString(1582484911) + Environment.NewLine;
				this.gcodeend += ResourceStrings.GetString(1582485069) + Environment.NewLine;

				// The same line-format resource string is used by the SLA branch.
				this.gcodelineformat = ResourceStrings.GetString(1582485111);
			}
			else if (type == MachineType.SLA)
			{
				this.whitelabel = ResourceStrings.GetString(1582502986);
				this.SizeX = 130f;
				this.SizeY = 130f;
				this.SizeZ = 150f;
				this.Active = true;
				this.Archived = false;
				this.DeadzoneYmin = 0f;
				this.DeadzoneYmax = 0f;
				this.DeadzoneXmax = 0f;
				this.DeadzoneXmin = 0f;
				this.SectionDeadZone = true;
				this.Name = name;
				this.UserId = Guid.Empty;
				// The SLA and inkjet branches assign Id again. This happens before the profiles at
				// the end of the constructor are created, so those profiles receive the final
				// value.
				this.Id = Guid.NewGuid();
				// The origin is −65, −65 on a 130 mm square platform. In RenderSwathImage's marker
				// formula, (−65/130)·square + square/2 = 0, so the origin marker sits on the
				// platform's left and bottom edges.
				this.OriginX = -65f;
				this.OriginY = -65f;
				this.lightmask_pts_X = 8;
				this.lightmask_pts_Y = 8;
				this.lightmask_values_bytes = string.Empty;
				this.lightmask_values_mm = string.Empty;
				this.lightmaskcustom = false;
				this.lightmapfile_tweaked = string.Empty;
				this.nanodlp = false;
				this.nanodlpipaddress = ResourceStrings.GetString(1582482401);
				this.stllinkfiletype = StlLinkTyp.Stl;
				this.stllinkpath = string.Empty;
				this.deletefolderafterzip = true;

				this.externalprogram = false;
				this.externalprogramname = string.Empty;
				this.externalprogrampath = string.Empty;

				this.image = CreateImageBytes(type);
				this.pixelsswath = 0;
				this.pixelsx = 1920;
				// 1920 × 1920 pixels on 130 mm gives a pitch of 130/1920 ≈ 0.0677 mm, about 67.7
				// µm, on both axes.
				this.pixelsy = 1920;
				
				this.gcodeendofline = GCodeEndOfLineChar.CRLF;
				this.gcodeend = ResourceStrings.GetString(1582482309);
				this.gcodelayer = ResourceStrings.GetString(1582482309);
				this.gcodestart = ResourceStrings.GetString(1582482309);
				this.gcodeexportfordlp = false;

				this.gcodefilename = ResourceStrings.GetString(1582482361);
				this.lastupdated = DateTime.Now;
				this.platformstl = null;
				this.slicefilename = ResourceStrings.GetString(1582482341);
				this.slicejobname = ResourceStrings.GetString(1582484597);
				this.slacoordinatecorrection = true;
				this.slacoordinatecorrectionX = ResourceStrings.GetString(1582482309);
				this.slacoordinatecorrectionY = ResourceStrings.GetString(1582482309);

				this.type = type;

				this.sectionexternalprogram = true;
				this.sectionGCode = true;
				this.sectionlightmask = false;
				this.sectionnanodlp = true;
				this.sectionotherfilesoutput = true;
				this.sectionPrinterOrigin = true;
				this.sectionslacoordinatecorrection = true;
				this.sectionstllinkexport = true;
				this.sectionzipoutput = true;
				this.sectionudpupload = true;
				this.sliceexportzip = false;
				this.zipextension = ResourceStrings.GetString(1582500348);
				this.slicingformatid = SliceFormat.GCode_SLA;
				this.flipx = false;
				this.flipy = false;
				this.gcodestart = ResourceStrings.GetString(1582485011) + Environment.NewLine;
				this.gcodestart += ResourceStrings.GetString(1582485054) + Environment.NewLine;
				this.gcodestart += ResourceStrings.GetString(1582485024) + Environment.NewLine;
				this.gcodestart += ResourceStrings.GetString(1582485185) + Environment.NewLine;
				// This start line joins ThemeConfig's title label and AppSettings.currentVersion
				// at construction time. The resulting text is stored in the machine and stays
				// fixed afterwards.
				this.gcodestart += ResourceStrings.GetString(1582485151) + ThemeConfig.GetTitleLabel() + ResourceStrings.GetString(1582503020) + AppSettings.currentVersion.ToString() + Environment.NewLine;
				this.gcodestart += ResourceStrings.GetString(1582485124) + Environment.NewLine;
				this.gcodestart += ResourceStrings.GetString(1582485152) + Environment.NewLine;
				this.gcodestart += ResourceStrings.GetString(1582485328) + Environment.NewLine;
				this.gcodestart += ResourceStrings.GetString(1582485360) + Environment.NewLine;

				// Unlike start and end, the layer template is built with +=. It starts from the
				// value assigned to gcodelayer earlier in this branch, so that resource string
				// stays at its front.
				this.gcodelayer += ResourceStrings.GetString(1582485349) + Environment.NewLine;
				this.gcodelayer += ResourceStrings.GetString(1582485255) + Environment.NewLine;
				this.gcodelayer += ResourceStrings.GetString(1582485281) + Environment.NewLine;
				this.gcodelayer += ResourceStrings.GetString(1582485454) + Environment.NewLine;

				this.gcodeend = ResourceStrings.GetString(1582485255) + Environment.NewLine;
				this.gcodeend += ResourceStrings.GetString(1582485349) + Environment.NewLine;
				this.gcodeend += ResourceStrings.GetString(1582485474) + Environment.NewLine;
				this.gcodeend += ResourceStrings.GetString(1582485392) + Environment.NewLine;
				this.gcodeend += ResourceStrings.GetString(1582485382) + Environment.NewLine;
				this.gcodeend += ResourceStrings.GetString(1582485430) + Environment.NewLine;
				this.gcodeend += ResourceStrings.GetString(1582485416) + Environment.NewLine;
				this.gcodeend += ResourceStrings.GetString(1582483525) + Environment.NewLine;


				this.gcodelineformat = ResourceStrings.GetString(1582485111);

				// The coordinate-correction strings assigned earlier in this branch are replaced
				// here by twelve resource lines each for X and for Y, every line ending in
				// Environment.NewLine.
				this.slacoordinatecorrection = true;
				this.slacoordinatecorrectionX = ResourceStrings.GetString(1582483569) + Environment.NewLine;
				this.slacoordinatecorrectionX += ResourceStrings.GetString(1582483558) + Environment.NewLine;
				this.slacoordinatecorrectionX += ResourceStrings.GetString(1582483478) + Environment.NewLine;
				this.slacoordinatecorrectionX += ResourceStrings.GetString(1582483462) + Environment.NewLine;
				this.slacoordinatecorrectionX += ResourceStrings.GetString(1582483510) + Environment.NewLine;
				this.slacoordinatecorrectionX += ResourceStrings.GetString(1582483494) + Environment.NewLine;
				this.slacoordinatecorrectionX += ResourceStrings.GetString(1582483670) + Environment.NewLine;
				this.slacoordinatecorrectionX += ResourceStrings.GetString(1582483652) + Environment.NewLine;
				this.slacoordinatecorrectionX += ResourceStrings.GetString(1582483706) + Environment.NewLine;
				this.slacoordinatecorrectionX += ResourceStrings.GetString(1582483688) + Environment.NewLine;
				this.slacoordinatecorrectionX += ResourceStrings.GetString(1582483614) + Environment.NewLine;
				this.slacoordinatecorrectionX += ResourceStrings.GetString(1582483596) + Environment.NewLine;

				this.slacoordinatecorrectionY = ResourceStrings.GetString(1582483587) + Environment.NewLine;
				this.slacoordinatecorrectionY += ResourceStrings.GetString(1582483635) + Environment.NewLine;
				this.slacoordinatecorrectionY += ResourceStrings.GetString(1582483619) + Environment.NewLine;
				this.slacoordinatecorrectionY += ResourceStrings.GetString(1582483792) + Environment.NewLine;
				this.slacoordinatecorrectionY += ResourceStrings.GetString(1582483777) + Environment.NewLine;
				this.slacoordinatecorrectionY += ResourceStrings.GetString(1582483825) + Environment.NewLine;
				this.slacoordinatecorrectionY += ResourceStrings.GetString(1582483814) + Environment.NewLine;
				this.slacoordinatecorrectionY += ResourceStrings.GetString(1582483733) + Environment.NewLine;
				this.slacoordinatecorrectionY += ResourceStrings.GetString(1582483723) + Environment.NewLine;
				this.slacoordinatecorrectionY += ResourceStrings.GetString(1582483774) + Environment.NewLine;
				this.slacoordinatecorrectionY += ResourceStrings.GetString(1582483757) + Environment.NewLine;
				this.slacoordinatecorrectionY += ResourceStrings.GetString(1582483744) + Environment.NewLine;
			}
			else if (type == MachineType.Inkjet)
			{
				// The inkjet branch takes the DLP platform, pixel, origin and flip defaults. All
				// three G-code templates get the same resource string that is used for the white
				// label.
				this.whitelabel = ResourceStrings.GetString(1582502986);
				this.SizeX = 96f;
				this.SizeY = 54f;
				this.SizeZ = 150f;
				this.Active = true;
				this.Archived = false;
				this.DeadzoneYmin = 0f;
				this.DeadzoneYmax = 0f;
				this.DeadzoneXmax = 0f;
				this.DeadzoneXmin = 0f;
				this.SectionDeadZone = true;
				this.Name = name;
				this.UserId = Guid.Empty;
				this.Id = Guid.NewGuid();
				this.OriginX = 0f;
				this.OriginY = 0f;
				this.lightmask_pts_X = 8;
				this.lightmask_pts_Y = 6;
				this.lightmask_values_bytes = string.Empty;
				this.lightmask_values_mm = string.Empty;
				this.lightmaskcustom = false;
				this.lightmapfile_tweaked = string.Empty;
				this.nanodlp = false;
				this.nanodlpipaddress = ResourceStrings.GetString(1582482401);
				this.stllinkfiletype = StlLinkTyp.Stl;
				this.stllinkpath = string.Empty;
				this.deletefolderafterzip = true;

				this.externalprogram = false;
				this.externalprogramname = string.Empty;
				this.externalprogrampath = string.Empty;

				this.image = CreateImageBytes(type);
				this.pixelsswath = 0;
				this.pixelsx = 1920;
				this.pixelsy = 1080;

				this.gcodeendofline = GCodeEndOfLineChar.CRLF;
				this.gcodeend = ResourceStrings.GetString(1582502986);
				this.gcodelayer = ResourceStrings.GetString(1582502986);
				this.gcodestart = ResourceStrings.GetString(1582502986);
				this.gcodeexportfordlp = true;

				this.gcodefilename = ResourceStrings.GetString(1582482361);
				this.lastupdated = DateTime.Now;
				this.platformstl = null;
				this.slicefilename = ResourceStrings.GetString(1582482341);
				this.slicejobname = ResourceStrings.GetString(1582484597);
				this.slacoordinatecorrection = false;
				this.slacoordinatecorrectionX = string.Empty;
				this.slacoordinatecorrectionY = string.Empty;

				this.type = type;
				this.sectionexternalprogram = true;
				this.sectionGCode = true;
				this.sectionlightmask = true;
				this.sectionnanodlp = true;
				this.sectionotherfilesoutput = true;
				this.sectionPrinterOrigin = true;
				this.sectionslacoordinatecorrection = false;
				this.sectionstllinkexport = true;
				this.sectionzipoutput = true;
				this.sliceexportzip = false;
				this.zipextension = ResourceStrings.GetString(1582500348);
				this.slicingformatid = SliceFormat.Png8;
				this.flipx = false;
				this.flipy = true;

				// This replaces the 30 degrees assigned through CriticalBuildAngle at the start of
				// the constructor, so only inkjet machines end with 89.
				this.criticalbuildangle = 89f;
			}
			// Seeding comes last so that PrintProfile(this) sees the fully configured machine and
			// the support profile is bound to the final Id. EnsureDefaultProfiles makes the same
			// two calls when a list is empty.
			this.supportprofiles.Add(new SupportProfile(Id));
			this.printprofiles.Add(new PrintProfile(this));
		}




		/// <summary>
		/// XmlSerializer uses public property names, including lowercase ones like this, as XML
		/// element names. Renaming any public property changes the stored format, and elements
		/// written under the old name would no longer be read into it.
		/// </summary>
		public List<PrintProfile> printprofiles
		{
			get { return this.printprofileslist; }
			set { this.printprofileslist = value; }
		}
		[Image("Other export files", SettingsPage.MachineSliceSetup, " \r\nTo make this software " +
"more flexible we've added the option to add other file formats to the output. The button 'available variables' will show you a number of variables " +
"available that you can use in text based files. You can choose from:\r\n" +
"<ul>\r\n<li>Preview images in PNG format</li>\r\n<li>Job xml file containing information about the print job</li>\r\n" +
"<li>Print profile settings as xml</li>\r\n" +
"<li>Machine settings as xml</li>\r\n" +
"<li>Light mask applied for DLP machines as PNG</li>\r\n<li>Text file (with any extension) with parameters</li>\r\n" +
"<li>Top view of the build platform</li>\r\n</ul>\r\n", 0)]
		public List<MachineExportFile> exportfiles
		{
			get { return this.exportfileslist; }
			set { this.exportfileslist = value; }
		}
		[Image("Support profiles", SettingsPage.MachineSupportProfiles, " \r\nEach machine can have multiple support profiles" +
". These profiles are used during auto supporting. \r\nYou can add a new profile with the 'plus' button, copy them, move them to another machine, make them default or edit them" +
". \r\nDouble clicking on them will also lead you to the edit menu dialog. Below a description follows of the individual parameters of a support profile. \r\n" +
"You can give each profile a name and change the image by clicking on it.\r\nFor more information on the support parameters please see the section 'support menu, basic/advanced generation. \r\n", 0)]
		public List<SupportProfile> supportprofiles
		{
			get { return this.supportprofileslist; }
			set { this.supportprofileslist = value; }
		}
		public List<MachineCustomValues> customvalues
		{
			get { return this.customvalueslist; }
			set { this.customvalueslist = value; }
		}
		public int MaterialCount
		{
			get { return this.materialcount; }
			set { this.materialcount = value; }
		}
		public string UserRemarks
		{
			get { return this.userremarks; }
			set { this.userremarks = value; }
		}
		public string VersionHistory
		{
			get { return this.versionHistory; }
			set { this.versionHistory = value; }
		}
		public bool Default
		{
			get { return this.isdefault; }
			set { this.isdefault = value; }
		}
		/// <summary>
		/// Id is the owner key copied into the children as SMachineId, PMachineId, FMachineId and
		/// VMachineId. Change it through AssignNewMachineId so the children follow; setting it here
		/// alone leaves them pointing at the old value.
		/// </summary>
		public Guid Id
		{
			get { return this.id; }
			set { this.id = value; }
		}
		/// <summary>
		/// TypeId is generated once by the typed constructor. Unlike Id, CloneMachine and
		/// AssignNewMachineId leave it unchanged.
		/// </summary>
		public Guid TypeId
		{
			get { return this.typeid; }
			set { this.typeid = value; }
		}
		public string Badge
		{
			get { return this.badge; }
			set { this.badge = value; }
		}
		public Guid UserId
		{
			get { return this.userid; }
			set { this.userid = value; }
		}
		public DateTime LastUpdated
		{
			get { return this.lastupdated; }
			set { this.lastupdated = value; }
		}
		public bool SectionGCode
		{
			get { return this.sectionGCode; }
			set { this.sectionGCode = value; }
		}
		public bool SectionSlaCoordinateCorrection
		{
			get { return this.sectionslacoordinatecorrection; }
			set { this.sectionslacoordinatecorrection = value; }
		}
		public bool SectionDeadZone
		{
			get { return this.sectiondeadzone; }
			set { this.sectiondeadzone = value; }
		}
		public bool SectionPrinterOrigin
		{
			get { return this.sectionPrinterOrigin; }
			set { this.sectionPrinterOrigin = value; }
		}
		public bool SectionZipOutput
		{
			get { return this.sectionzipoutput; }
			set { this.sectionzipoutput = value; }
		}
		public bool SectionOtherFilesOutput
		{
			get { return this.sectionotherfilesoutput; }
			set { this.sectionotherfilesoutput = value; }
		}
		public bool SectionExternalProgram
		{
			get { return this.sectionexternalprogram; }
			set { this.sectionexternalprogram = value; }
		}
		public bool SectionNanoDLP
		{
			get { return this.sectionnanodlp; }
			set { this.sectionnanodlp = value; }
		}
		public bool SectionStlLinkExport
		{
			get { return this.sectionstllinkexport; }
			set { this.sectionstllinkexport = value; }
		}
		public bool SectionLightMask
		{
			get { return this.sectionlightmask; }
			set { this.sectionlightmask = value; }
		}
		public bool SectionBuildProperties
		{
			get { return this.sectionbuildproperties; }
			set { this.sectionbuildproperties = value; }
		}
		public bool SectionPlatformSize
		{
			get { return this.sectionplatformsize; }
			set { this.sectionplatformsize = value; }
		}
		public bool SectionSliceSetup
		{
			get { return this.sectionslicesetup; }
			set { this.sectionslicesetup = value; }
		}
		public bool SectionPlatform3DFile
		{
			get { return this.sectionplatform3dfile; }
			set { this.sectionplatform3dfile = value; }
		}
		public bool Archived
		{
			get { return this.archived; }
			set { this.archived = value; }
		}
		public bool Active
		{
			get { return this.active; }
			set { this.active = value; }
		}
		[NamePrefix]
		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}
		[NamePrefix]
		public MachineType Type
		{
			get { return this.type; }
			set { this.type = value; }
		}
		/// <summary>
		/// PNG bytes of the machine icon. When this is null, RenderBitmap draws
		/// CreateMachineBitmap's icon for the current Type instead.
		/// </summary>
		public byte[] Image
		{
			get { return this.image; }
			set { this.image = value; }
		}
		[Image("Build platform", SettingsPage.MachineBuildPlatform, "The build platform specifies the size of your machine (XYZ) in millimeters. If you have a pixel based machine you will also see the size in pixels in each direction. On the right of the screen there is a preview image that shows you the exact sizes and resulting print resolution in micrometers.", 0)]
		[NamePrefix]
		public float SizeX
		{
			get { return this.sizeX; }
			set { this.sizeX = value; }
		}
		[NamePrefix]
		public float SizeY
		{
			get { return this.sizeY; }
			set { this.sizeY = value; }
		}
		[NamePrefix]
		public float SizeZ
		{
			get { return this.sizeZ; }
			set { this.sizeZ = value; }
		}
		/// <summary>
		/// The platform mesh can sit in three places: raw bytes in PlatformStl, Base64 text in
		/// PlatformStlBase64, or a file in the temp directory named by PlatformStlFileName.
		/// PrepareForSave writes the Base64 content to that file and then clears both in-memory
		/// forms.
		/// </summary>
		[Image("Build platform file", SettingsPage.MachineBuildPlatform, "With the build platform file option you have the option of loading a file to display your virtual build platform. \r\nYou can load .stl/.stlc/.obj files by selecting the pencil button. \r\n" +
"<br><br>\r\n" +
"If you click 'generate' you are give the option to generate a platform yourself for quick experimentation. \r\n" +
"This generates a build platform mesh with or without holes in it. \r\nIt could be used with the 'platform closure' command. \r\n", 0)]
		public byte[] PlatformStl
		{
			get { return this.platformstl; }
			set { this.platformstl = value; }
		}
		public string PlatformStlColor
		{
			get { return this.platformstlcolor; }
			set { this.platformstlcolor = value; }
		}
		public string PlatformStlFileName
		{
			get { return this.platformstlfilename; }
			set { this.platformstlfilename = value; }
		}
		public string PlatformStlBase64
		{
			get { return this.platformstlbase64; }
			set { this.platformstlbase64 = value; }
		}
		public bool PlatformDraw
		{
			get { return this.platformdraw; }
			set { this.platformdraw = value; }
		}
		public bool PlatformAutoCenter
		{
			get { return this.platformautocenter; }
			set { this.platformautocenter = value; }
		}
		/// <summary>
		/// Mask image as Base64 text. PrepareForSave writes it out only when LightMaskServer is
		/// non-empty as well, then stores the file path in LightMaskCustomPath and clears both
		/// strings.
		/// </summary>
		public string MaskImageBase64
		{
			get { return this.lightmaskbase64; }
			set { this.lightmaskbase64 = value; }
		}
		public string LightMaskServer
		{
			get { return this.lightmaskserver; }
			set { this.lightmaskserver = value; }
		}
		/// <summary>
		/// The four margins are millimetres measured inward from each platform edge. The geometry
		/// helpers below subtract them only when a SectionDeadZone flag is true, while HasDeadzone
		/// looks at the values alone.
		/// </summary>
		[Image("Dead zone", SettingsPage.MachineBuildPlatform, "If you would like to introduce some margin from the edges of your build platform you can introduce a dead zone. Enter the amount in mm from each side to have a grey border shown in the build platform. A warning will show if you move objects in the dead zone.", 0)]
		[NamePrefix]
		public float DeadzoneXmin
		{
			get { return this.deadzonexmin; }
			set { this.deadzonexmin = value; }
		}
		[NamePrefix]
		public float DeadzoneXmax
		{
			get { return this.deadzonexmax; }
			set { this.deadzonexmax = value; }
		}
		[NamePrefix]
		public float DeadzoneYmin
		{
			get { return this.deadzoneymin; }
			set { this.deadzoneymin = value; }
		}
		[NamePrefix]
		public float DeadzoneYmax
		{
			get { return this.deadzoneymax; }
			set { this.deadzoneymax = value; }
		}
		/// <summary>
		/// Pixel counts are divisors in GetPixelPitch and GetDotsPerInch. Because SizeX is a float,
		/// a zero count gives an infinite pitch from float division instead of throwing.
		/// </summary>
		[NamePrefix]
		public int PixelsX
		{
			get { return this.pixelsx; }
			set { this.pixelsx = value; }
		}
		[NamePrefix]
		public int PixelsY
		{
			get { return this.pixelsy; }
			set { this.pixelsy = value; }
		}
		public int PixelsSwath
		{
			get { return this.pixelsswath; }
			set { this.pixelsswath = value; }
		}
		/// <summary>
		/// Origin values are millimetres, with 0, 0 at the platform centre. GetOrigin returns them
		/// as a vector with Z = 0, and RenderSwathImage places its axis marker from them.
		/// </summary>
		[Image("Export origin", SettingsPage.MachineBuildPlatform, "The export origin is important when you are exporting files that have coordinates. This can be .stl files, but more probable vector based slices. It depends on your machine's implementation how it reads these files. You can quickly set it to each of the corners by clicking the icons with the red dots. Both values set to 0 means centered.", 0)]
		[NamePrefix]
		public float OriginX
		{
			get { return this.originx; }
			set { this.originx = value; }
		}
		[NamePrefix]
		public float OriginY
		{
			get { return this.originy; }
			set { this.originy = value; }
		}
		[Image("Platform labels", SettingsPage.MachineBuildPlatform, "With the custom platform labels you can override the default labels shown on the 3d build platform.\r\nYou could use this to indicate custom sides of your machine like the front or a wiper.", 0)]
		public string PlatformLabelXmin
		{
			get { return this.platformlabelxmin; }
			set { this.platformlabelxmin = value; }
		}
		public string PlatformLabelXmax
		{
			get { return this.platformlabelxmax; }
			set { this.platformlabelxmax = value; }
		}
		public string PlatformLabelYmin
		{
			get { return this.platformlabelymin; }
			set { this.platformlabelymin = value; }
		}
		public string PlatformLabelYmax
		{
			get { return this.platformlabelymax; }
			set { this.platformlabelymax = value; }
		}
		public bool PlatformUseCustomLabels
		{
			get { return this.platformusecustomlabels; }
			set { this.platformusecustomlabels = value; }
		}
		public bool SectionPlatformLabels
		{
			get { return this.sectionplatformlabels; }
			set { this.sectionplatformlabels = value; }
		}
		[Image("Slice format", SettingsPage.MachineSliceSetup, " \r\nThe slice setup tab determines the output of the slicer. " +
"Depending on your machine type not all options describe below might be active. <br>\r\n" +
"<ul>\r\n" +
"<li>Job export format: this is the main format of your slice job. It machine dependent.</li>\r\n\r\n" +
"<li>Slice filename macro: this is the macro that is used to determine the filename for slice files." +
"The available variables are: \r\n#slicenumber#,\r\n#slicenumber_no_zero#,\r\n" +
"#totalslices#,#sliceheight#,\r\n#xyresolution#,\r\n#firstpartname#,\r\n#date#,\r\n#whitepixelcount#,\r\n" +
"#zero_based_slicenumber#,\r\n#zero_based_slicenumber_no_zero# </li>\r\n\r\n" +
"<li>Print job folder name: the default foldername for a print job. " +
"The available variables are: \r\n#machine#,\r\n#date#,\r\n#sliceheight#,\r\n#xyresolution#,\r\n#firstpartname#</li>\r\n\r\n" +
"<li>Flip slices in X/Y direction: this flips the slices. Usually when printing bottom up you need to flip in only 1 direction, either X or Y.</li>\r\n\r\n" +
"</ul>\r\n", 0)]
		[NamePrefix]
		public SliceFormat SliceFormatId
		{
			get { return this.slicingformatid; }
			set { this.slicingformatid = value; }
		}
		public string SliceFileName
		{
			get { return this.slicefilename; }
			set { this.slicefilename = value; }
		}
		public string SliceJobName
		{
			get { return this.slicejobname; }
			set { this.slicejobname = value; }
		}
		[Image("Packaging", SettingsPage.MachineSliceSetup, " \r\nYou can choose to zip your slice output and give it any extension.\r\n", 0)]
		public bool Zip
		{
			get { return this.sliceexportzip; }
			set { this.sliceexportzip = value; }
		}
		public string ZipExtension
		{
			get { return this.zipextension; }
			set { this.zipextension = value; }
		}
		public bool DeleteFolderAfterZip
		{
			get { return this.deletefolderafterzip; }
			set { this.deletefolderafterzip = value; }
		}
		[Image("GCode file", SettingsPage.MachineSliceSetup, " \r\n" +
"The GCode file is a file that is generated to steer your machine's axes. \r\n" +
"If you are using a DLP machine it can be used optionally depending on your machine. \r\n" +
"If you are using an SLA machine it can be the main required input for your machine. \r\n" +
"Click the edit button to edit the gcode file. \r\n" +
"There are 3 parts, a start, slice gcode and end. The slice GCode is what is being repeated each layer.\r\n" +
"<br><br>\r\n" +
"The sla parameters are more limited and are visible in the SLA default machine's gcode. \r\n" +
"In addition to the DLP machine you have the option to set the line format for each movement line. \r\n" +
"There is a help button as well with extensive information in case you need this.\r\n" +
"<br/><br/>\r\n\r\n" +
"----------------- GCode Variables -----------------\r\n" +
"<br/><br/>\r\n" +
"The following variables are parsed during slicing. <br/><br/>\r\n" +
"Distances: <br/>\r\n" +
"·\t$LayerThickness: the thickness of the layer in [mm] <br/>\r\n" +
"·\t$ZLiftDistance:  distance over which to move (slow) [mm] <br/>\r\n" +
"·\t$ZLiftDistanceBottom:  distance over which to move during bottom layers (slow) [mm]<br/><br/>\r\n" +
"Distances (extra) if using two stage movement:<br/>\r\n" +
"·\t$ZLiftDistanceFast: distance over which to move fast [mm] <br/>\r\n" +
"·\t$ZLiftDistanceRetractSlow: distance over which to retract slow [mm] <br/>\r\n" +
"·\t$ZLiftDistanceRetractFast: distance over which to retract fast [mm] <br/>\r\n" +
"·\t$ZLiftDistanceFastBottom: distance over which to move fast during bottom layers [mm] <br/>\r\n" +
"·\t$ZLiftDistanceRetractSlowBottom: distance over which to retract slow during bottom layers [mm] <br/>\r\n" +
"·\t$ZLiftDistanceRetractFastBottom: distance over which to retract fast during bottom layers [mm] <br/><br/>\r\n\r\n" +
"Speeds:<br/>\r\n" +
"·\t$ZLiftSpeed: rate at which the Z axis moves [mm/min] <br/>\r\n" +
"·\t$ZLiftSpeedBottom (also $ZBottomSpeed): rate at which the Z axis moves for the bottom slices [mm/min] <br/>\r\n" +
"·\t$ZLiftSpeedRetract (also $ZRetractSpeed): how fast the z axis is retracting  [mm/min]<br/>\r\n" +
"·\t$ZLiftSpeedRetractBottom (also $ZRetractSpeedBottom): how fast the z axis is retracting during bottom layers  [mm/min] <br/><br/>\r\n\r\n" +
"Speeds (extra) if using two stage movement: <br/>\r\n" + 
"·\t$ZLiftSpeedFast: speed during the fast distance part [mm/min] <br/>\r\n" +
"·\t$ZLiftSpeedFastBottom: speed during the fast distance part [mm/min] <br/>\r\n" +
"·\t$ZLiftSpeedRetractFast: speed during the fast distance part of the bottom layers [mm/min] <br/>\r\n" +
"·\t$ZLiftSpeedRetractFastBottom: speed during the fast distance part of the bottom layers [mm/min] <br/><br/>\r\n\r\n" +
"Exposure:<br/>\r\n" +
"·\t$ExTime: Total exposure time to display a layer. This is used in combination with the PROJECT special command. <br/>\r\n" +
"·\t$ExTimeBottom: exposure time during bottom layers <br/>\r\n" +
"·\t$BtmLyrs: number of bottom layers <br/>\r\n" +
"·\t$ZDir: The direction multiplier for the Z axis.  <br/>\r\n" +
"·\t$SliceNr: current slice number (0-$SliceCount) <br/>\r\n" +
"·\t$SliceCount: the total number of slices <br/>\r\n" +
"·\t$AutoDelay: calculates the total move time going up and down in ms. Use i.e. like \";DELAY$AutoDelay\"\" <br/>\r\n" +
"·\t$RestTimeAfterRetract / $OffTimeBetweenLayers: off time between layers in milliseconds, usually after retracting to let resin settle. <br/>\r\n" +
"·\t$RestTimeAfterRetractBottom / $OffTimeBetweenLayersBottom: off time between layers in milliseconds for bottom layers. <br/>\r\n" +
"·\t$RestTimeBeforeLift: resting time before lift for normal layers <br/>\r\n" +
"·\t$RestTimeBeforeLiftBottom: resting time before lift for bottom layers <br/>\r\n" +
"·\t$RestTimeAfterLift: resting time after lift for normal layers <br/>\r\n" +
"·\t$RestTimeAfterLiftBottom: resting time after lift for bottom layers <br/>\r\n" +
"·\t$ExposureTransitionLayers: amount of transition layers in which exposure value is lineary decreased from bottom to normal layer exposure. <br/>\r\n\r\n\r\n\r\n" +
"<br/><br/>\r\n\r\n\r\n\r\n" +
"We also have a couple of special (non gcode) variables to help the printcontroller. \r\n" +
"·\t;PROJECT, a line starting with ;PROJECT creates the slice projection action. Use for example like: PROJECT($SliceNr < $BtmLyrs?$ExTimeBottom:$ExTime)  <br/>\r\n" +
"·\t;DELAY1000: a line starting with ;DELAY1000 delays the process for 1000ms. You can use any time value. I.e. if you want to wait between movements.\r\n" +
"<br/><br/>\r\n\r\n" +
"----------------- Static Variables ------------- \r\n" +
"<br/> <br/>\r\n" +
"The following variables can be used in any GCode line but can't be inside formula's. You can use them for example in comments or commands. Just not in formula's.  <br/>\r\n" +
"·\t$FirstPartName: name of the first part in your project <br/>\r\n" +
"·\t$PrintTimeEstimate: estimate of the print time in seconds. Based on exposure time + axis speed <br/>\r\n" +
"·\t$VolumeMl: volume of the print in milliliters <br/>\r\n" +
"·\t$ProfileName: print profile name <br/>\r\n" +
"·\t$Weight: weight of your print in grams <br/>\r\n" +
"·\t$Price: price of your print in user defined currency <br/>\r\n" +
"·\t$PixelsX: pixels in X direction <br/>\r\n" +
"·\t$PixelsY: pixels in Y direction <br/>\r\n" +
"·\t$MachineSizeX: machine size in X direction in millimeter <br/>\r\n" +
"·\t$MachineSizeY: machine size in Y direction in millimeter <br/>\r\n" +
"·\t$MachineSizeZ: machine size in Z direction in millimeter <br/>\r\n" +
"·\t$ExpTimeSeconds: exposure time for each layer in seconds (instead of ms) <br/>\r\n" +
"·\t$ExpTimeBottomSeconds: exposure time for bottom layers in seconds (instead of ms) <br/>\r\n" +
"·\t$AutoDelay: calculates the total move time going up and down in ms. Use i.e. like \";DELAY$AutoDelay\"\" <br/>\r\n" +
"·\t$OffTimeBetweenLayersBottomSeconds: off time between layers in seconds for bottom layers. <br/>\r\n" +
"·\t$OffTimeBetweenLayersSeconds: off time between layers in seconds. <br/>\r\n" +
"·\t$WhitePixelCount: The amount of white pixels (non-black) in the current slice <br/>\r\n\r\n" +
"<br/><br/>\r\n" +
"----------------- GCode Printflow---------------\r\n" +
"<br/><br/>\r\n\r\n" +
"You can use the 3 parts to determine the print flow. \r\n" +
"In the GCode start section you place GCode that needs to run on print start. 1 special command here is the G28 line. This will home the printer. \r\n" +
"The printcontroller software will wait till the printer has homed by sending the M114 (position) command. So you don't need to add delays for this. \r\n" +
"<br/><br/>\r\n" +
"----------------- GCode Export -----------------\r\n" +
"<br/><br/>\r\n" +
"You can test your GCode by exporting it with the export button. During the export the gcode is compiled and parsed. \r\n<br/><br/>\r\n" +
"----------------- GCode Scripts-----------------\r\n" +
"<br/><br/>\r\n" +
"You can use advanced inline scripts to expand your GCode. " +
"The scripts are compiled once before printing. You can test the functions with the 'test gcode' button. The following operators are supported:\r\n" +
"Script (nested)brackets: \r\n()\r\n<br/><br/>\r\nNumeric operators:\r\n+, -, /, *, %\r\n" +
"<br/><br/>\r\nEquality operators:\r\n<, >, >=, <=, !=\r\n" +
"<br/><br/>\r\nIf else statement:\r\n[condition]?[true statement]:[false statement]\r\n" +
"<br/><br/>\r\n----------------- GCode Scripts Example --------\r\n<br/><br/>\r\n" +
"The default script uses a line with 2 expressions that needs to be evaluated. \r\n" +
"<br/><br/>\r\nG1 Z($ZLiftDistance * $ZDir) F($SliceNr < $BtmLyrs?$ZBottomSpeed:$ZLiftSpeed)\r\n" +
"<br/><br/>\r\nThe first part moves the Z axis over an amount of $ZLiftDistance * $ZDir\r\n" +
"The Second part sets the rate with which it moves. If checks if the current slicenumber is lower than the number of bottom layers. \r\n" +
"If so it uses the bottom speed. Otherwise if takes the regular lift speed. \r\n<br/><br/>\r\nThis might evaluate to for example: " +
"\r\n<br/><br/>\r\nG1 Z5 F100" +
"\r\n<br/><br/>\r\n----------------- GCode Scripts NOTES --------\r\n<br/><br/>\r\n- scripts should always be on 1 line. Enters will break your script and it will fail to compile. " +
"\r\n- watch your spaces. GCode is sensitive for spaces.\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n", 0)]
		public bool GCodeExportForDlp
		{
			get { return this.gcodeexportfordlp; }
			set { this.gcodeexportfordlp = value; }
		}
		public string GcodeFilename
		{
			get { return this.gcodefilename; }
			set { this.gcodefilename = value; }
		}
		public string GCodeStart
		{
			get { return this.gcodestart; }
			set { this.gcodestart = value; }
		}
		public string GCodeLayer
		{
			get { return this.gcodelayer; }
			set { this.gcodelayer = value; }
		}
		public string GCodeEnd
		{
			get { return this.gcodeend; }
			set { this.gcodeend = value; }
		}
		public GCodeEndOfLineChar GCodeLineEnding
		{
			get { return this.gcodeendofline; }
			set { this.gcodeendofline = value; }
		}
		[Image("GCode Line format", SettingsPage.MachineSliceSetup, "\r\n" +
"With the SLA Line you are able to format the GCode that is being " +
"autogenerated. \r\n<br/><br/>\r\n        The following variables / output rules apply:\r\n<br/><br/>\r\n        G: movement type" +
"(always printed)<br/>\r\n        F: speed(printed if set and changed from previous linepiece)<br/>\r\n        X, Y: coordinates " +
"/ distances(printed always)<br/>\r\n        Z: coordinate / distance(printed if set and changed from previous linepiece)<br/>\r\n        E: extrusion" +
" length(printed if set)<br/>\r\n<br/><br/>\r\n        The number between brackets is the amount of decimals printed.\r\n        " +
"i.e. 3 yields an integer part with 3 decimal places like 12.345mm\r\n         If you would like smaller GCode files and " +
"require less precision you can use i.e. 2 leading to 12.34\r\n        (usually 10 micron precision when printing in mm)\r\n" +
"<br/><br/>\r\n        Minimal example:<br/>\r\n        G{0} X{3} Y{3}<br/>\r\n        This only prints G, X and Y. Can be used in example " +
"if your printer has custom firmware controlling Z layers, speed and extrusion.\r\n<br/><br/>\r\n            Full example: <br/>\r\n" +
"G{0} F{0} X{3} Y{3} Z{3} E{4} <br/>\r\n        This outputs all available variables.", 0)]
		public string GCodeLineFormat
		{
			get { return this.gcodelineformat; }
			set { this.gcodelineformat = value; }
		}
		[Image("SLA Coordinate correction", SettingsPage.MachineCalibration, " \r\nWhen you are using an SLA " +
"printer you can correct the gcode output with a lineair correction mask. The absolute values are entered here. " +
"The software interpolates lineair in a grid fashion.\r\n", 0)]
		public bool SlaCoordinateCorrection
		{
			get { return this.slacoordinatecorrection; }
			set { this.slacoordinatecorrection = value; }
		}
		public string SlaCoordinateCorrectionX
		{
			get { return this.slacoordinatecorrectionX; }
			set { this.slacoordinatecorrectionX = value; }
		}
		public string SlaCoordinateCorrectionY
		{
			get { return this.slacoordinatecorrectionY; }
			set { this.slacoordinatecorrectionY = value; }
		}
		[Image("Start program after slicing", SettingsPage.MachineWorkflow, " \r\n" +
"This allows you to start a 3rd party program after slicing. \r\nYou can define a filepath of the executable to start. If only a filename is given it " +
"will default to the installation directory. \r\n" +
"<br><br>\r\n" +
"By default the first argument passed will be the path to the slice result unless #slicepath# macro is defined as extra argument.  \r\nThere are currently 2 macro's that can be used in the field for extra arguments: \r\n" +
"<ul>\r\n" +
"<li>#slicepath# will enter the full path to the slice directory or file. </li>\r\n" +
"<li>#jobfoldername# will enter the filename or directory name of the slice output only.</li>\r\n" +
"</ul>\r\n" +
"The 'name of the program' is purely for display purposes.\r\n", 0)]
		public bool ExternalProgram
		{
			get { return this.externalprogram; }
			set { this.externalprogram = value; }
		}
		public bool ExternalProgramSurpressQuestionToOpen
		{
			get { return this.externalprogramsurpressquestion; }
			set { this.externalprogramsurpressquestion = value; }
		}
		public string ExternalProgramPath
		{
			get { return this.externalprogrampath; }
			set { this.externalprogrampath = value; }
		}
		public string ExternalProgramName
		{
			get { return this.externalprogramname; }
			set { this.externalprogramname = value; }
		}
		public string ExternalProgramArguments
		{
			get { return this.externalprogramarguments; }
			set { this.externalprogramarguments = value; }
		}
		[Image("Nano DLP Configuration", SettingsPage.MachineWorkflow, " \r\n" +
"The  icon leads you to an integrated NanoDLP connection. The following defaults are set in the configuration at machine level:\r\n" +
"<br>- If to start up the NanoDLP connection after slicing\r\n<br>- The default IP Address\r\n", 0)]
		public bool NanoDLP
		{
			get { return this.nanodlp; }
			set { this.nanodlp = value; }
		}
		public string NanoDLPIPAddress
		{
			get { return this.nanodlpipaddress; }
			set { this.nanodlpipaddress = value; }
		}
		[Image("Stl Link", SettingsPage.MachineWorkflow, " \r\nWith the Stl Link function you can " +
"perform a 1 click export to another slicing/CAM/CAD package of your choice. A common use scenario is if your machine has a closed file format that " +
"can only be created with the machines default slicer. You can setup the path to your machines default slicer then as Stl Link. This allows you to " +
"export your geometry including supports of all models with 1 click.\r\n", 0)]
		public string StlLinkPath
		{
			get { return this.stllinkpath; }
			set { this.stllinkpath = value; }
		}
		public StlLinkTyp StlLinkFileType
		{
			get { return this.stllinkfiletype; }
			set { this.stllinkfiletype = value; }
		}
		[Image("Udp Upload", SettingsPage.MachineWorkflow, " \r\n" +
"With this tool you can upload your slice job over the UDP Protocol to your printer. \r\n" +
"Supported printers are the ones that have the latest CTB (chitubox) boards that support network printing. The default communication ports are 49000 (pc) and 3000 (printer)", 0)]
		public int UdpServerPort
		{
			get { return this.udpserverport; }
			set { this.udpserverport = value; }
		}
		public int UdpClientPort
		{
			get { return this.udpclientport; }
			set { this.udpclientport = value; }
		}
		public bool UdpUploadStartAfterSlicing
		{
			get { return this.udpuploadstartaftersliccing; }
			set { this.udpuploadstartaftersliccing = value; }
		}
		public bool SectionUdpUpload
		{
			get { return this.sectionudpupload; }
			set { this.sectionudpupload = value; }
		}
		[Image("Http Upload to machine", SettingsPage.MachineWorkflow, " \r\nThe http upload allows you to send the printjob over an HTTP Post call. " +
"This requires specifying the IP Address/URI of your machine. The request is send as a multipart/form-data HTTP Post request. The file parameter name is the variable name of the filename field. The optional job title parameter name adds another variable with this name with the job title to the request.\r\n", 0)]
		public bool SectionHttpUpload
		{
			get { return this.sectionhttpupload; }
			set { this.sectionhttpupload = value; }
		}
		public string HttpUploadUrl
		{
			get { return this.httpposturl; }
			set { this.httpposturl = value; }
		}
		public string HttpUploadParamName
		{
			get { return this.httpuploadparamname; }
			set { this.httpuploadparamname = value; }
		}
		public string HttpUploadParamFileName
		{
			get { return this.httpuploadparamfilename; }
			set { this.httpuploadparamfilename = value; }
		}
		public bool HttpUploadStartAfterSlicing
		{
			get { return this.httpuploadstartaftersliccing; }
			set { this.httpuploadstartaftersliccing = value; }
		}
		public bool SectionDeviceConnector
		{
			get { return this.sectiondeviceconnector; }
			set { this.sectiondeviceconnector = value; }
		}
		public FDeviceConnectorType DeviceConnectorType
		{
			get { return this.deviceconnectortype; }
			set { this.deviceconnectortype = value; }
		}
		public bool DeviceConnectorStartAfterSlicing
		{
			get { return this.deviceconnectorstartaftersliccing; }
			set { this.deviceconnectorstartaftersliccing = value; }
		}
		public bool DeviceConnectorShowInToolPane
		{
			get { return this.deviceconnectorshowintoolpane; }
			set { this.deviceconnectorshowintoolpane = value; }
		}
		public string DeviceConnectorMachineAddress
		{
			get { return this.deviceconnectormachineaddress; }
			set { this.deviceconnectormachineaddress = value; }
		}
		public string DeviceConnectorParam1
		{
			get { return this.deviceconnectorparam1; }
			set { this.deviceconnectorparam1 = value; }
		}
		public string DeviceConnectorParam2
		{
			get { return this.deviceconnectorparam2; }
			set { this.deviceconnectorparam2 = value; }
		}
		public string DeviceConnectorParam3
		{
			get { return this.deviceconnectorparam3; }
			set { this.deviceconnectorparam3 = value; }
		}
		public string DeviceConnectorParam4
		{
			get { return this.deviceconnectorparam4; }
			set { this.deviceconnectorparam4 = value; }
		}
		[Image("DLP Light Mask", SettingsPage.MachineCalibration, " \r\n" +
"Depending on your printer type you might get a better print when applying a mask over your slices. " +
"This light mask decreases white to grey pixels in area's where your light intensity is high. The result is a more even distribution of light intensity when " +
"you print. This wizard helps you to create a basic light mask by 2 calibration prints.\r\n" +
"<br><br>\r\n" +
"You can also choose to upload your own mask image that will be overlayed on the slices. .png Images in 24 or 32 bits are accepted. " +
"Make sure your mask has the same pixel size as your slices otherwise an error message will appear.\r\n" +
"<br><br>\r\n" +
"The calibration mask wizard guides you through the process of creating your own light mask based on measurements from your actual machine.\r\n", 0)]
		public bool LightMaskActivated
		{
			get { return this.lightmaskactivated; }
			set { this.lightmaskactivated = value; }
		}
		public bool LightMaskCustom
		{
			get { return this.lightmaskcustom; }
			set { this.lightmaskcustom = value; }
		}
		/// <summary>
		/// Backed by the lightmapfile_tweaked field. PrepareForSave writes the mask file path here,
		/// and HasLightMaskFile tests whether that path exists.
		/// </summary>
		public string LightMaskCustomPath
		{
			get { return this.lightmapfile_tweaked; }
			set { this.lightmapfile_tweaked = value; }
		}
		public int LightMaskPointsX
		{
			get { return this.lightmask_pts_X; }
			set { this.lightmask_pts_X = value; }
		}
		public int LightMaskPointsY
		{
			get { return this.lightmask_pts_Y; }
			set { this.lightmask_pts_Y = value; }
		}
		public string LightMaskValuesMm
		{
			get { return this.lightmask_values_mm; }
			set { this.lightmask_values_mm = value; }
		}
		public string LightMaskValuesBytes
		{
			get { return this.lightmask_values_bytes; }
			set { this.lightmask_values_bytes = value; }
		}
		public bool SettingAntiAliasing3D
		{
			get { return this.settingantialiasing3D; }
			set { this.settingantialiasing3D = value; }
		}
		public bool SettingNonLinearFilter
		{
			get { return this.settingnonlinearfilter; }
			set { this.settingnonlinearfilter = value; }
		}
		public bool SectionLayerThickness
		{
			get { return this.sectionlayerthickness; }
			set { this.sectionlayerthickness = value; }
		}
		public bool SectionOtherPrintParameters
		{
			get { return this.sectionotherprintparameters; }
			set { this.sectionotherprintparameters = value; }
		}
		public bool SectionMovementExposureDlp
		{
			get { return this.sectionmovementexposuredlp; }
			set { this.sectionmovementexposuredlp = value; }
		}
		public bool SectionMovementExposureSla
		{
			get { return this.sectionmovementexposuresla; }
			set { this.sectionmovementexposuresla = value; }
		}
		public bool SettingShrinkageScaling
		{
			get { return this.settingshrinkagescaling; }
			set { this.settingshrinkagescaling = value; }
		}
		public bool SettingZBleedCorrection
		{
			get { return this.settingzbleedcorrection; }
			set { this.settingzbleedcorrection = value; }
		}
		public bool SettingXYCorrection
		{
			get { return this.settingxycorrection; }
			set { this.settingxycorrection = value; }
		}
		public bool SettingAntiAliasing
		{
			get { return this.settingantialiasing; }
			set { this.settingantialiasing = value; }
		}
		public bool SettingPixelDimming
		{
			get { return this.settingpixeldimming; }
			set { this.settingpixeldimming = value; }
		}
		public bool SettingCurveReduction
		{
			get { return this.settingcurvereduction; }
			set { this.settingcurvereduction = value; }
		}
		public bool SettingCustomSettings
		{
			get { return this.settingcustomsettings; }
			set { this.settingcustomsettings = value; }
		}
		public string WhiteLabelEnum
		{
			get { return this.whitelabel; }
			set { this.whitelabel = value; }
		}
		[NamePrefix]
		public bool FlipX
		{
			get { return this.flipx; }
			set { this.flipx = value; }
		}
		[NamePrefix]
		public bool FlipY
		{
			get { return this.flipy; }
			set { this.flipy = value; }
		}
		public bool ForceCpuSlicing
		{
			get { return this.forcecpuslicing; }
			set { this.forcecpuslicing = value; }
		}
		public string IntegrationGuide
		{
			get { return this.integrationguide; }
			set { this.integrationguide = value; }
		}
		public bool DiamondShapePixelSlices
		{
			get { return this.diamondshapedpixels; }
			set { this.diamondshapedpixels = value; }
		}
		/// <summary>
		/// Marked obsolete, yet the typed constructor still assigns it: 30 degrees for every type,
		/// which the inkjet branch then replaces with 89 through the field.
		/// </summary>
		[Obsolete]
		public float CriticalBuildAngle
		{
			get { return this.criticalbuildangle; }
			set { this.criticalbuildangle = value; }
		}
		public float BuildTableDistanceLow
		{
			get { return this.buildtabledistancelow; }
			set { this.buildtabledistancelow = value; }
		}
		public float BuildTableDistanceHigh
		{
			get { return this.buildtabledistancehigh; }
			set { this.buildtabledistancehigh = value; }
		}
		public int RequiredMaterialMl
		{
			get { return this.required_material_ml; }
			set { this.required_material_ml = value; }
		}
		public string Password
		{
			get { return this.password; }
			set { this.password = value; }
		}
		public bool PasswordAll
		{
			get { return this.passwordall; }
			set { this.passwordall = value; }
		}
		public string PasswordProtectedTabs
		{
			get { return this.password_protected_tabs; }
			set { this.password_protected_tabs = value; }
		}
		/// <summary>
		/// Comma-separated PrintProfileCommand names. GetPrintProfileCommands removes each parsable
		/// entry from the full command list; ButtonsSupportProfileRemoved plays the same role for
		/// GetSupportProfileCommands.
		/// </summary>
		public string ButtonsPrintProfileRemoved
		{
			get { return this.buttonscprprofilesremoved; }
			set { this.buttonscprprofilesremoved = value; }
		}
		public string ButtonsSupportProfileRemoved
		{
			get { return this.buttonscpsupportprofilesremoved; }
			set { this.buttonscpsupportprofilesremoved = value; }
		}
		public string MoreInformationUrl
		{
			get { return this.moreinformationurl; }
			set { this.moreinformationurl = value; }
		}
		[NamePrefix]
		public InkjetType InkjetMachineType
		{
			get { return this.inkjettype; }
			set { this.inkjettype = value; }
		}
		[NamePrefix]
		public float InkjetCircularInnerRadiusMm
		{
			get { return this.inkjetcircularInnerRadiusMm; }
			set { this.inkjetcircularInnerRadiusMm = value; }
		}
		[NamePrefix]
		public bool InkjetCircularOutputPng
		{
			get { return this.inkjetcircularOutputPng; }
			set { this.inkjetcircularOutputPng = value; }
		}
		[NamePrefix]
		public int NrOfSwaths
		{
			get { return this.swathsCount; }
			set { this.swathsCount = value; }
		}
		[NamePrefix]
		public float SwathWidth
		{
			get { return this.swathsWidth; }
			set { this.swathsWidth = value; }
		}
		[NamePrefix]
		public int SwathNozzleCount
		{
			get { return this.swathnozzlecout; }
			set { this.swathnozzlecout = value; }
		}
		[NamePrefix]
		public bool InkjetAddSupport
		{
			get { return this.inkjet_add_support; }
			set { this.inkjet_add_support = value; }
		}
		[NamePrefix]
		public bool InkjetAddSupportInPixelPostProcessor
		{
			get { return this.inkjetaddsupportpixelpostprocessor; }
			set { this.inkjetaddsupportpixelpostprocessor = value; }
		}
		[NamePrefix]
		public float InkjetSupportOffset
		{
			get { return this.inkjet_offset; }
			set { this.inkjet_offset = value; }
		}
		[NamePrefix]
		public InkjetSupportShape InkjetSupportShape
		{
			get { return this.inkjet_shape; }
			set { this.inkjet_shape = value; }
		}
		[NamePrefix]
		public float InkjetSupportHoleSize
		{
			get { return this.inkjet_holesize; }
			set { this.inkjet_holesize = value; }
		}
		[NamePrefix]
		public float InkjetSupportWallThickness
		{
			get { return this.inkjet_wallthickness; }
			set { this.inkjet_wallthickness = value; }
		}
		[NamePrefix]
		public int InkjetSupportConeLayers
		{
			get { return this.inkjet_coneinglayers; }
			set { this.inkjet_coneinglayers = value; }
		}
		[NamePrefix]
		public int InkjetSupportBottomLayers
		{
			get { return this.inkjet_bottomlayers; }
			set { this.inkjet_bottomlayers = value; }
		}
		[NamePrefix]
		public int InkjetBgColor
		{
			get { return this.inkjet_bgcolor; }
			set { this.inkjet_bgcolor = value; }
		}
		[NamePrefix]
		public int InkjetModelColor
		{
			get { return this.inkjet_modelcolor; }
			set { this.inkjet_modelcolor = value; }
		}
		[NamePrefix]
		public int InkjetSupportColor
		{
			get { return this.inkjet_supportcolor; }
			set { this.inkjet_supportcolor = value; }
		}
		[NamePrefix]
		public bool InkjetBucketEnabled
		{
			get { return this.inkjetbucketenabled; }
			set { this.inkjetbucketenabled = value; }
		}
		[NamePrefix]
		public float InkjetBucketSupportWallWidthMm
		{
			get { return this.inkjetbucketsupportwallwidth; }
			set { this.inkjetbucketsupportwallwidth = value; }
		}
		[NamePrefix]
		public float InkjetBucketModelWallWidthMm
		{
			get { return this.inkjetbucketmodelwallwidth; }
			set { this.inkjetbucketmodelwallwidth = value; }
		}
		[NamePrefix]
		public float InkjetBucketWidthMm
		{
			get { return this.inkjetbucketwidth; }
			set { this.inkjetbucketwidth = value; }
		}
		[NamePrefix]
		public int InkjetBucketCount
		{
			get { return this.inkjetbucketcount; }
			set { this.inkjetbucketcount = value; }
		}
		[NamePrefix]
		public float InkjetBucketPaddingXDir
		{
			get { return this.inkjetbucketpaddinginxdirection; }
			set { this.inkjetbucketpaddinginxdirection = value; }
		}
		[NamePrefix]
		public float InkjetBucketPaddingYDir
		{
			get { return this.inkjetbucketpaddingindirection; }
			set { this.inkjetbucketpaddingindirection = value; }
		}
		[NamePrefix]
		public bool InkjetBucketOnRight
		{
			get { return this.inkjetbucketonright; }
			set { this.inkjetbucketonright = value; }
		}
		[NamePrefix]
		public string FileEncryptionKey { get; set; }
		/// <summary>
		/// The rights values are auto-properties. The parameterless constructor therefore leaves
		/// all of them at 0, and only the typed constructor (1 or 3) or loaded data sets them.
		/// </summary>
		[Display(Name = "General properties (name, color etc.)")]
		public int MRightsGeneralProperties { get; set; }
		[Display(Name = "Layer thickness and mode")]
		public int MRightsLayerThickness { get; set; }
		[Display(Name = "Other print parameters (time estimate)")]
		public int MRightsOtherPrintParameters { get; set; }
		[Display(Name = "DLP Movement tab")]
		public int MRightsDlp { get; set; }
		[Display(Name = "SLA Movement tab")]
		public int MRightsSla { get; set; }
		[Display(Name = "Z Bleed correction")]
		public int MRightsZBleedCorrection { get; set; }
		[Display(Name = "Shrinkage correction")]
		public int MRightsShrinkageCorrection { get; set; }
		[Display(Name = "Anti aliasing")]
		public int MRightsAntiAliasing { get; set; }
		[Display(Name = "XY Compensation (offset)")]
		public int MRightsXYCorrection { get; set; }
		[Display(Name = "Curve reduction")]
		public int MRightsCurveReduction { get; set; }
		[Display(Name = "Pixel dimming")]
		public int MRightsPixelDimming { get; set; }
		[Display(Name = "3D Anti aliasing")]
		public int MRightsAntiAliasing3D { get; set; }
		[Display(Name = "Non linear gray scale filter")]
		public int MRightsNonLinearFilter { get; set; }
		[Display(Name = "Custom settings")]
		public int MRightsCustomSettings { get; set; }


		/// <summary>
		/// Name gets a resource suffix when the machine is default, and the Id text is the fallback
		/// when the result is still null or empty. Traces: Name "A" with Default true gives "A"
		/// plus the suffix; a null Name with Default false gives the Guid string; a null Name with
		/// Default true gives the suffix alone, because concatenating null with a string yields
		/// that string, so the Id fallback is skipped.
		/// </summary>
		public string GetDisplayName()
		{
			string print = this.Name;
			if (this.Default)
			{
				print += ResourceStrings.GetString(1582483926);
			}
			if (string.IsNullOrEmpty(print))
			{
				print = this.Id.ToString();
			}
			return print;
		}

		/// <summary>
		/// Replaces every child list, including the nest-area list, with a new empty one.
		/// CloneMachine relies on this so a memberwise copy stops sharing the source's lists.
		/// Calling it on a populated machine drops all of its profiles, export files and custom
		/// values.
		/// </summary>
		private void InitializeLists()
		{
			this.supportprofiles = new List<SupportProfile>();
			this.printprofiles = new List<PrintProfile>();
			this.exportfiles = new List<MachineExportFile>();
			this.customvalues = new List<MachineCustomValues>();
			this.nestareas = new List<FCore.pelleria.public_objects.NestArea>();
		}

		/// <summary>
		/// Returns a copy with a new Id, Default off and its own copies of every child collection.
		/// Each child is copied through its own clone method and stamped with the new Id. TypeId,
		/// Name and every scalar setting carry over unchanged.
		/// </summary>
		public Machine CloneMachine()
		{
			// MemberwiseClone copies field references. Reference-type fields that are not lists,
			// such as the Image and PlatformStl byte arrays, stay shared between the original and
			// the clone.
			Machine machine = (Machine)this.MemberwiseClone();
			machine.InitializeLists();
			// The new Id must be set before the loops below, because each child copy is created
			// with machine.Id as its owner.
			machine.Id = Guid.NewGuid();
			machine.Default = false;
			foreach (MachineCustomValues customvaluesx in this.customvalues)
			{
				machine.customvalues.Add(customvaluesx.CloneForMachine(machine.Id));
			}
			foreach (MachineExportFile exportfile in this.exportfiles)
			{
				machine.exportfiles.Add(exportfile.CloneAsNamed(machine.Id, string.Empty));
			}
			foreach (SupportProfile supportprofile in this.supportprofiles)
			{
				machine.supportprofiles.Add(supportprofile.Duplicate(machine.Id, false, string.Empty));
			}
			foreach (PrintProfile printprofile in this.printprofiles)
			{
				// Print profiles receive both the source and the new machine, whereas the other
				// children only receive the new Id.
				machine.printprofiles.Add(printprofile.CloneForMachine(this, machine, false, string.Empty));
			}
			foreach (FCore.pelleria.public_objects.NestArea nestarea in this.nestareas)
			{
				machine.nestareas.Add(nestarea.CloneForMachine(machine.Id));
			}
			return machine;
		}

		/// <summary>
		/// Moves embedded data into files before the machine is stored. Platform Base64 content is
		/// written to the temp-directory file named by PlatformStlFileName. A Base64 mask is
		/// written only when LightMaskServer is set as well. The step then truncates LastUpdated
		/// and lets every print profile sync its custom values against this machine.
		/// </summary>
		public void PrepareForSave()
		{
			if (!string.IsNullOrEmpty(this.PlatformStlFileName) && !string.IsNullOrEmpty(this.PlatformStlBase64))
			{
				byte[] platformstl = Convert.FromBase64String(this.PlatformStlBase64);
				// If GetPlatformStlPath throws InvalidDataException for a name that escapes the
				// temp directory, or Convert.FromBase64String throws FormatException on malformed
				// text, the rest of this method does not run and the Base64 data stays in place.
				File.WriteAllBytes(this.GetPlatformStlPath(), platformstl);
				this.PlatformStlBase64 = null;
				this.PlatformStl = null;
			}
			if (!string.IsNullOrEmpty(this.MaskImageBase64) && !string.IsNullOrEmpty(this.LightMaskServer))
			{
				byte[] maskstl = Convert.FromBase64String(this.MaskImageBase64);
				string maskpath = HeatmapRenderer.ComposeKey(ResourceStrings.GetString(1582483915), this.Id);
				File.WriteAllBytes(maskpath, maskstl);
				this.LightMaskCustomPath = maskpath;
				this.MaskImageBase64 = null;
				this.LightMaskServer = null;
			}
			DateTime dt = this.LastUpdated;
			// Subtracts the millisecond component. For example, 10:15:30.750 becomes 10:15:30.000.
			// Ticks finer than one millisecond are not removed by this step.
			this.LastUpdated = dt.AddMilliseconds(-this.LastUpdated.Millisecond);
			foreach (PrintProfile printprofile in this.printprofiles)
			{
				printprofile.SyncCustomValues(this);
			}
		}

		/// <summary>
		/// Joins the temp directory and PlatformStlFileName, then resolves both the directory and
		/// the joined path with Path.GetFullPath. If the resolved file does not start with the
		/// resolved directory, ignoring case, it throws InvalidDataException. For example, a name
		/// such as "..\x.stl" resolves into the parent folder and is rejected, while "p.stl"
		/// passes.
		/// </summary>
		public string GetPlatformStlPath()
		{
			string tmpdir = AppHost.GetTempDirectory();
			string separator = FileUtils.GetDirectorySeparator();
			string platformstlfilename = tmpdir + separator + this.PlatformStlFileName;
			string basefull = Path.GetFullPath(tmpdir + separator);
			// Without the trailing separator, a sibling folder whose name begins with the temp
			// folder's name (for example "tmp2" next to "tmp") would pass the StartsWith test
			// below.
			if (!basefull.EndsWith(Path.DirectorySeparatorChar) && !basefull.EndsWith(Path.AltDirectorySeparatorChar))
			{
				basefull += Path.DirectorySeparatorChar;
			}
			string full = Path.GetFullPath(platformstlfilename);
			if (!full.StartsWith(basefull, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidDataException(ResourceStrings2.InvalidSetting());
			}
			// The caller receives the unresolved joined string, not the normalized path that was
			// checked.
			return platformstlfilename;
		}

		/// <summary>
		/// Gives the machine a fresh Id and rewrites the owner id on each support profile, print
		/// profile and export file, and on each custom value when that list exists. TypeId is left
		/// unchanged.
		/// </summary>
		public void AssignNewMachineId()
		{
			this.Id = Guid.NewGuid();
			foreach (SupportProfile supportprofile in this.supportprofiles)
			{
				supportprofile.SMachineId = this.Id;
			}
			foreach (PrintProfile printprofile in this.printprofiles)
			{
				printprofile.PMachineId = this.Id;
			}
			foreach (MachineExportFile export in this.exportfiles)
			{
				export.FMachineId = this.Id;
			}
			if (this.customvalues != null)
			{
				foreach (MachineCustomValues customval in this.customvalues)
				{
					customval.VMachineId = this.Id;
				}
			}
		}

		/// <summary>
		/// Guarantees at least one print profile and one support profile. A null list is replaced
		/// with an empty one, and an empty list gets one default profile built from this machine.
		/// Validate calls this first, so validating can modify the machine.
		/// </summary>
		public void EnsureDefaultProfiles()
		{
			if (this.printprofiles == null)
			{
				this.printprofiles = new List<PrintProfile>();
			}
			if (this.printprofiles.Count == 0)
			{
				this.printprofiles.Add(new PrintProfile(this));
			}
			if (this.supportprofiles == null)
			{
				this.supportprofiles = new List<SupportProfile>();
			}
			if (this.supportprofiles.Count == 0)
			{
				this.supportprofiles.Add(new SupportProfile(this.Id));
			}
		}

		/// <summary>
		/// Returns the first problem found as a message, or string.Empty when everything passes.
		/// Each enum value is tested with Enum.IsDefined, so a number stored in a field that
		/// matches no declared member is caught. The checks run in order: machine type, slice
		/// format, line ending, allowed slice formats, then every support profile's three enums and
		/// every export file's type.
		/// </summary>
		public string Validate()
		{
			this.EnsureDefaultProfiles();
			if (!Enum.IsDefined(typeof(MachineType), this.Type))
			{
				return ResourceStrings2.InvalidSetting();
			}
			if (!Enum.IsDefined(typeof(SliceFormat), this.SliceFormatId))
			{
				return ResourceStrings2.InvalidSetting();
			}
			if (!Enum.IsDefined(typeof(GCodeEndOfLineChar), this.GCodeLineEnding))
			{
				return ResourceStrings2.InvalidSetting();
			}
			// This runs after the enum checks, so an undefined format gets the generic
			// invalid-setting message rather than the not-allowed one.
			if (!ThemeConfig.SupportedFormats.Contains(this.SliceFormatId))
			{
				return ResourceStrings2.SliceFormatNotAllowed();
			}
			foreach (SupportProfile supportprofile in this.supportprofiles)
			{
				if (!Enum.IsDefined(typeof(PointPlacement), supportprofile.PointPlacement))
				{
					return ResourceStrings2.InvalidSetting();
				}
				if (!Enum.IsDefined(typeof(PointSampling), supportprofile.PointSampling))
				{
					return ResourceStrings2.InvalidSetting();
				}
				if (!Enum.IsDefined(typeof(SupportStructureType), supportprofile.SupportStructureType))
				{
					return ResourceStrings2.InvalidSetting();
				}
			}
			foreach (MachineExportFile element in this.exportfiles)
			{
				if (!Enum.IsDefined(typeof(MachineExportFileType), element.FTypeId))
				{
					return ResourceStrings2.InvalidSetting();
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// A plain icon with no pencil overlay and no label; the default star is still drawn when
		/// Default is true and size is not 150.
		/// </summary>
		public SKBitmap GetPreviewBitmap(int size) => RenderBitmap(size, false, false);

		/// <summary>
		/// Draws the machine icon at size × size. It starts from the stored Image or, when that is
		/// null, a generated type icon. It can add a pencil at the bottom right when edit is set, a
		/// star at the top right for the default machine, and a label at the top left when showtext
		/// is set. The caller owns the returned bitmap.
		/// </summary>
		public SKBitmap RenderBitmap(int size, bool edit, bool showtext)
		{
			SKBitmap icon = null;
			icon = ((Image == null) ? CreateMachineBitmap(Type, size) : SKBitmap.Decode(Image));
			// At exactly 150 pixels the decoded or generated icon is returned as-is, so edit,
			// showtext and the default star are all ignored at that size. 150 is the size
			// CreateImageBytes stores.
			if (size == 150)
			{
				return icon;
			}
			SKBitmap final = BitmapHelpers.CreateBitmap(size, size);
			using (SKCanvas canvas = new SKCanvas(final))
			{
				using (SKPaint draw = new SKPaint())
				{
					draw.FilterQuality = SKFilterQuality.High;
					draw.IsAntialias = true;
					SKRect dest = new SKRect(0f, 0f, size, size);
					canvas.DrawBitmap(icon, dest, draw);
					if (edit)
					{
						SKBitmap pencil = TypeHelper.GetIcon(typeof(SupportType), null);
						// The pencil is pinned 3 px in from the right and bottom. For example,
						// with size 64 and a 24 px pencil the rectangle runs from 40,40 to 61,61,
						// so the pencil is drawn at 21 px.
						SKRect dest2 = new SKRect(size - pencil.Width, size - pencil.Height, size - 3, size - 3);
						canvas.DrawBitmap(pencil, dest2, draw);
					}
					if (Default)
					{
						SKBitmap star = TypeHelper.GetIcon(typeof(DefaultBadgeImage), null);
						// The star box runs from 3 px below the top to its own height. For
						// example, with size 64 and a 16 px star the rectangle runs from 48,3 to
						// 61,16.
						SKRect dest3 = new SKRect(size - star.Width, 3f, size - 3, 3 + star.Height - 3);
						canvas.DrawBitmap(star, dest3, draw);
					}
					if (showtext)
					{
						bool printtextshown = false;
						// An available update takes precedence: the outdated label is drawn and
						// the Badge text is then skipped. Both labels are drawn at the same
						// position.
						if (AppSettings.IsMachineUpdateAvailable(this))
						{
							BitmapHelpers.DrawLabelWithBackground(canvas, ResourceStrings2.Outdated(), 5f, 10f, 3f, ThemeConfig.ResolveFont(ResourceStrings2.Outdated()), SKColors.White, ThemeConfig.GetAccentColor());
							printtextshown = true;
						}
						if (!string.IsNullOrEmpty(Badge) && !printtextshown)
						{
							BitmapHelpers.DrawLabelWithBackground(canvas, Badge, 5f, 10f, 3f, ThemeConfig.ResolveFont(Badge), SKColors.White, ThemeConfig.GetAccentColor());
						}
					}
				}
			}
			// The source icon is no longer needed once it has been drawn onto the new bitmap, so
			// it is released here; only the new bitmap is returned.
			icon.Dispose();
			return final;
		}

		/// <summary>
		/// Renders the type icon at 150 px and encodes it as PNG with quality 100. The returned
		/// array comes from a MemoryStream, and the constructors store it in Image.
		/// </summary>
		public byte[] CreateImageBytes(MachineType type)
		{
			SKBitmap bitmap = CreateMachineBitmap(type, 150);
			MemoryStream imgstream = new MemoryStream();
			SKData image = bitmap.Encode(SKEncodedImageFormat.Png, 100);
			image.SaveTo(imgstream);
			byte[] bytes = imgstream.ToArray();
			return bytes;
		}

		/// <summary>
		/// Picks the icon for the machine type. SLA and DLPSLA share one icon, DLP has its own, and
		/// every other type, inkjet included, uses a third. If the lookup returns null, a blank
		/// size × size bitmap is returned, so callers always get a bitmap.
		/// </summary>
		public static SKBitmap CreateMachineBitmap(MachineType type, int size)
		{
			SKBitmap bitmap = null;
			if (type == MachineType.DLP)
			{
				bitmap = TypeHelper.GetIcon(typeof(DlpMachineImage), size);
			}
			else if (type == MachineType.SLA)
			{
				bitmap = TypeHelper.GetIcon(typeof(TestPatternDrawing), size);
			}
			else if (type == MachineType.DLPSLA)
			{
				bitmap = TypeHelper.GetIcon(typeof(TestPatternDrawing), size);
			}
			else
			{
				bitmap = TypeHelper.GetIcon(typeof(SupportIconPainter), size);
			}
			return bitmap == null ? new SKBitmap(size, size, false) : bitmap;
		}

		/// <summary>
		/// Replaces each character that Path.GetInvalidFileNameChars reports with '-'. That set
		/// depends on the platform: "A/B:C" becomes "A-B-C" on Windows but "A-B:C" on Linux, where
		/// only '/' and the null character are listed. Name must not be null.
		/// </summary>
		public string GetSafeName()
		{
			string cboard = this.Name;
			foreach (char c in Path.GetInvalidFileNameChars())
			{
				cboard = cboard.Replace(c, '-');
			}
			return cboard;
		}

		/// <summary>
		/// Writes an XML copy of the machine to the given path and returns that path. The copy has
		/// a new Id and Default off, and only exportable print profiles go into it. It is
		/// serialized with the writer settings from GCodeText. An IO or serialization exception
		/// reaches the caller.
		/// </summary>
		public string ExportToFile(string file)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(Machine));
			Machine sample = this.CloneMachine();
			sample.Name = this.Name;
			// The list collects this machine's own profile objects whose PCanExport is true. These
			// replace the clones that CloneMachine made for the copy.
			List<PrintProfile> pps = new List<PrintProfile>();
			foreach (PrintProfile printprofile in this.printprofiles)
			{
				if (printprofile.PCanExport)
				{
					pps.Add(printprofile);
				}
			}
			sample.printprofiles = pps;
			// When no profile is exportable, a fresh profile with a resource-string name is added,
			// so the exported machine always carries at least one print profile.
			if (pps.Count == 0)
			{
				sample.printprofiles.Add(new PrintProfile(sample) { PName = ResourceStrings.GetString(1582483960) });
			}
			using (XmlWriter writer = XmlWriter.Create(file, GCodeText.GetXmlWriterSettings()))
			{
				serializer.Serialize(writer, sample);
				writer.Close();
			}
			return file;
		}

		/// <summary>
		/// Millimetres per pixel on each axis. For example, 96 mm / 1920 px = 0.05 and 54 mm / 1080
		/// px = 0.05.
		/// </summary>
		public Vector2 GetPixelPitch()
		{
			float res_x_scale = this.SizeX / this.PixelsX;
			float res_y_scale = this.SizeY / this.PixelsY;
			return new Vector2(res_x_scale, res_y_scale);
		}

		public IntPair GetPixelDimensions()
		{
			return new IntPair(this.PixelsX, this.PixelsY);
		}

		/// <summary>
		/// The factor 0.03937008 converts millimetres to inches, so the variables named sizemm hold
		/// inches. For example, 96 mm gives 3.7795 in and 1920 / 3.7795 ≈ 508 DPI; 54 mm with 1080
		/// px gives the same 508.
		/// </summary>
		public Vector2 GetDotsPerInch()
		{
			float sizemm = this.SizeX * 0.03937008f;
			float sizemm2 = this.SizeY * 0.03937008f;
			return new Vector2(this.PixelsX / sizemm, this.PixelsY / sizemm2);
		}

		/// <summary>
		/// Scales GetPixelPitch by 1000. For example, 0.05 mm becomes 50 µm, and the SLA default
		/// 0.0677 mm becomes about 67.7 µm.
		/// </summary>
		public Vector2 GetPixelPitchMicrons()
		{
			float multiplicator = 1000f;
			return multiplicator * this.GetPixelPitch();
		}

		/// <summary>
		/// Projects size and swath onto a 45° diagonal by dividing each by √2 and truncates the sum
		/// to an integer. It then returns the nearest multiple of four, counting steps down and up.
		/// For example, 1920 with swath 0 gives 1357; 1356 is one step down and 1360 is three steps
		/// up, so 1356 is returned. Negative values pass through unchanged, because C# % returns a
		/// non-positive remainder for them.
		/// </summary>
		public static int RoundToMultipleOfFour(int size, int swath)
		{
			int doublesize = (int)(size / (float)Math.Sqrt(2.0) + swath / (float)Math.Sqrt(2.0));
			int safeness2 = 0;
			int down = doublesize;
			while (down % 4 > 0)
			{
				down--;
				safeness2++;
			}
			int safeness3 = 0;
			int up = doublesize;
			while (up % 4 > 0)
			{
				up++;
				safeness3++;
			}
			// Ties go up. For example, 1358 is two steps from both 1356 and 1360, so 1360 is
			// returned.
			if (safeness3 > safeness2)
			{
				return down;
			}
			return up;
		}

		/// <summary>
		/// Adds each side length divided by √2, reading the sizes from
		/// AppSettings.GetSelectedMachine(). For example, 96 and 54 give 67.88 + 38.18 ≈ 106.07 mm.
		/// </summary>
		public float GetDiagonalSize()
		{
			return AppSettings.GetSelectedMachine().SizeX / (float)Math.Sqrt(2.0) + AppSettings.GetSelectedMachine().SizeY / (float)Math.Sqrt(2.0);
		}

		/// <summary>
		/// Returns the centred platform rectangle, shrunk by the dead-zone margins when the
		/// selected machine's SectionDeadZone is on. For example, 96 × 54 mm with Xmin 2, Xmax 3,
		/// Ymin 0 and Ymax 1 gives min (−46, −27) and max (45, 26).
		/// </summary>
		public Placement GetBuildArea()
		{
			Vector2 spmin;
			if (AppSettings.GetSelectedMachine().SectionDeadZone)
			{
				spmin = new Vector2(-SizeX / 2f + DeadzoneXmin, -SizeY / 2f + DeadzoneYmin);
				Vector2 spmax = new Vector2(SizeX / 2f - DeadzoneXmax, SizeY / 2f - DeadzoneYmax);
				return new Placement(spmin, spmax);
			}
			spmin = new Vector2(-SizeX / 2f, -SizeY / 2f);
			Vector2 spmax2 = new Vector2(SizeX / 2f, SizeY / 2f);
			return new Placement(spmin, spmax2);
		}

		/// <summary>
		/// A null or empty path counts as no file, so File.Exists is only called with a real path.
		/// </summary>
		public bool HasLightMaskFile()
		{
			if (string.IsNullOrEmpty(this.LightMaskCustomPath))
			{
				return false;
			}
			return File.Exists(this.LightMaskCustomPath);
		}

		/// <summary>
		/// Length of the vector (0, 3·SizeY, SizeZ), using the selected machine's sizes. For
		/// example, SizeY 54 and SizeZ 150 give √(162² + 150²) ≈ 220.8.
		/// </summary>
		public float GetMaxHeight()
		{
			return new Vector3(0f, 3f * AppSettings.GetSelectedMachine().SizeY, AppSettings.GetSelectedMachine().SizeZ).Length();
		}

		/// <summary>
		/// Draws a static preview of the platform. The frame is 10% of size on each side and the
		/// platform is 80% of size wide, with its height set by height_mm/width_mm. It draws a
		/// gradient fill with a grid, grey dead-zone strips, an outline, a central caption and an
		/// origin marker, plus mm and pixel labels outside diamond mode. In diamond mode the image
		/// can be flipped and then turned 45° onto a square.
		/// </summary>
		public static SKBitmap RenderSwathImage(int size, bool flip_horizontal, bool flip_vertical, double width_mm, double height_mm, int pixels_x, int pixels_y, bool show_deadzone, float deadx_min, float deadx_max, float deady_min, float deady_max, float origin_x, float origin_y, int mode, bool diamond_mode, bool diamond_around, float diamond_maxpsize)
		{
			float border_offset = 0.1f * size;
			float black_square = 0.8f * size;
			float squaretotaldistance = black_square * (float)(height_mm / width_mm);
			int square_totalsize = (int)(squaretotaldistance + 2f * border_offset);
			// When the total height exceeds diamond_maxpsize, every measure is scaled by the same
			// factor. For example, size 500 on a 96 × 54 mm platform gives border 50, square 400,
			// height 225 and total 325; with a 300 limit the factor is about 0.923, giving a
			// bitmap of roughly 461 × 300.
			if (square_totalsize > diamond_maxpsize)
			{
				float fracture2 = diamond_maxpsize / square_totalsize;
				size = (int)(fracture2 * size);
				square_totalsize = (int)(fracture2 * square_totalsize);
				border_offset = fracture2 * border_offset;
				black_square = fracture2 * black_square;
				squaretotaldistance = fracture2 * squaretotaldistance;
			}
			SKBitmap bmp = BitmapHelpers.CreateBitmap(size, square_totalsize);
			float m;
			// Grid spacing is 1/30 of the platform width. For example, a 400 px square gives about
			// 13.3 px and 30 columns; diamond mode triples the spacing to about 40 px and 10
			// columns.
			float mod = black_square / 30f;
			if (diamond_mode)
			{
				mod *= 3f;
			}
			using (SKCanvas canvas = new SKCanvas(bmp))
			{
				canvas.Clear(SKColors.White);
				using (SKPaint paint = new SKPaint())
				{
					// The gradient starts one pixel before the square and ends one pixel after it,
					// and repeats horizontally across the fill.
					paint.Shader = SKShader.CreateLinearGradient(new SKPoint((float)(int)(border_offset - 1f), 0f), new SKPoint((float)(int)(black_square + border_offset + 1f), 0f), new SKColor[2]
					{
						new SKColor(47, 153, 190),
						new SKColor(105, 186, 214)
					}, new float[2] { 0f, 1f }, SKShaderTileMode.Repeat);
					canvas.DrawRect(border_offset, border_offset, black_square, squaretotaldistance, paint);
				}
				using (SKPaint paint2 = new SKPaint())
				{
					paint2.IsAntialias = true;
					paint2.Color = new SKColor(125, 206, 234);
					for (m = border_offset; m < border_offset + squaretotaldistance; m += mod)
					{
						canvas.DrawLine(border_offset, m, border_offset + black_square, m, paint2);
					}
					for (m = border_offset; m < border_offset + black_square; m += mod)
					{
						canvas.DrawLine(m, border_offset, m, border_offset + squaretotaldistance, paint2);
					}
				}
				if (show_deadzone)
				{
					using SKPaint fill = new SKPaint();
					fill.IsAntialias = true;
					fill.Color = SKColors.LightGray;
					fill.Style = SKPaintStyle.Fill;
					// Each strip's width is its margin's share of the platform width. For example,
					// 4.8 mm on a 96 mm platform in a 400 px square gives a 20 px strip on the
					// left; deadx_max is drawn on the right the same way.
					if (deadx_min != 0f)
					{
						float startx2 = (float)(deadx_min / width_mm) * black_square;
						canvas.DrawRect(border_offset, border_offset, startx2, squaretotaldistance, fill);
					}
					if (deadx_max != 0f)
					{
						float maxx5 = (float)(deadx_max / width_mm) * black_square;
						canvas.DrawRect(border_offset + black_square - maxx5, border_offset, maxx5, squaretotaldistance, fill);
					}
					// Image y grows downward, so deady_min is drawn as a strip along the bottom of
					// the square and deady_max along the top.
					if (deady_min != 0f)
					{
						float maxy5 = (float)(deady_min / height_mm) * squaretotaldistance;
						canvas.DrawRect(border_offset, border_offset + squaretotaldistance - maxy5, black_square, maxy5, fill);
					}
					if (deady_max != 0f)
					{
						float maxy6 = (float)(deady_max / height_mm) * squaretotaldistance;
						canvas.DrawRect(border_offset, border_offset, black_square, maxy6, fill);
					}
				}
				using (SKPaint paint3 = new SKPaint())
				{
					paint3.Style = SKPaintStyle.Stroke;
					paint3.Color = SKColors.Black;
					paint3.IsAntialias = true;
					canvas.DrawRect(border_offset, border_offset, black_square, squaretotaldistance, paint3);
				}
				using (SKPaint paint4 = new SKPaint())
				{
					// The caption is half-transparent white, drawn at 64 pt, or 32 pt in diamond
					// mode, and centred by TextAlign.Center.
					paint4.Color = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue, 128);
					paint4.TextSize = 64f;
					if (diamond_mode)
					{
						paint4.TextSize = 32f;
					}
					SKRect bounds = SKRect.Empty;
					paint4.MeasureText(ResourceStrings.GetString(1582529014));
					paint4.TextAlign = SKTextAlign.Center;
					paint4.IsAntialias = true;
					canvas.DrawText(ResourceStrings.GetString(1582529014), border_offset + black_square / 2f - bounds.Width / 2f, border_offset + squaretotaldistance / 2f - bounds.Height / 2f - bounds.MidY, paint4);
				}
				using (SKPaint marker = new SKPaint())
				{
					// The marker maps the origin from millimetres to pixels around the square's
					// centre, with y negated because image y points down. For example, origin 0
					// lands at the centre, and origin_x −65 on a 130 mm, 400 px square gives −200
					// + 200 + border, which is the left edge. The OK-coloured arm points up, the
					// error-coloured arm points right, and the arm length is max(border − 6, 30).
					float markerx5 = (float)(origin_x / width_mm) * black_square + black_square / 2f + border_offset;
					float markery6 = (float)(-origin_y / height_mm) * squaretotaldistance + squaretotaldistance / 2f + border_offset;
					float markersize = Math.Max(border_offset - 6f, 30f);
					marker.IsAntialias = true;
					marker.StrokeWidth = 4f;
					marker.Color = ThemeConfig.GetOkColor();
					canvas.DrawLine(markerx5, markery6, markerx5, markery6 - markersize, marker);
					marker.Color = ThemeConfig.GetErrorColor();
					canvas.DrawLine(markerx5, markery6, markerx5 + markersize, markery6, marker);
				}
				if (!diamond_mode)
				{
					string b1 = width_mm.ToString(ResourceStrings.GetString(1582506660)) + ResourceStrings.GetString(1582504287);
					string b2 = string.Empty;
					// For mode 0 or 2 the label gains the pixel count and a second line with the
					// pitch in microns. For example, 1000 · 96 / 1920 = 50. Other modes show only
					// the millimetre size.
					if (mode == 0 || mode == 2)
					{
						b1 = b1 + ResourceStrings.GetString(1582503020) + pixels_x.ToString() + ResourceStrings.GetString(1582483941);
						double pitchx = 1000d * width_mm / pixels_x;
						b2 = pitchx.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582483868);
					}
					BitmapHelpers.DrawCenteredLabel(canvas, b1, border_offset + black_square / 2f, border_offset, 8f, ThemeConfig.ResolveFont(b1), SKColors.White, SKColors.Black);
					if (!string.IsNullOrEmpty(b2))
					{
						BitmapHelpers.DrawCenteredLabel(canvas, b2, border_offset + black_square / 2f, border_offset + ThemeConfig.GetBaseFontSize() + 10f, 8f, ThemeConfig.ResolveFont(b2), SKColors.White, SKColors.Black);
					}
					string s = height_mm.ToString(ResourceStrings.GetString(1582506660)) + ResourceStrings.GetString(1582504287);
					string s2 = string.Empty;
					if (mode == 0 || mode == 2)
					{
						s = s + ResourceStrings.GetString(1582503020) + pixels_y.ToString() + ResourceStrings.GetString(1582483941);
						s2 = (1000d * height_mm / pixels_y).ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582483868);
					}
					float y = border_offset + squaretotaldistance / 2f;
					// The vertical label sits at mid-height, or at one third of the height when
					// the platform is taller than it is wide.
					if (squaretotaldistance > black_square)
					{
						y = border_offset + squaretotaldistance / 3f;
					}
					BitmapHelpers.DrawLabelWithBackground(canvas, s, border_offset / 2f, y, 8f, ThemeConfig.ResolveFont(s), SKColors.White, SKColors.Black);
					if (!string.IsNullOrEmpty(s2))
					{
						BitmapHelpers.DrawLabelWithBackground(canvas, s2, border_offset / 2f, y + ThemeConfig.GetBaseFontSize() + 10f, 8f, ThemeConfig.ResolveFont(s2), SKColors.White, SKColors.Black);
					}
				}
			}
			// Flips are applied only in diamond mode, after everything has been drawn, so the
			// labels and marker are mirrored along with the platform.
			if (diamond_mode)
			{
				if (flip_horizontal)
				{
					BitmapHelpers.FlipHorizontal(bmp);
				}
				if (flip_vertical)
				{
					BitmapHelpers.FlipVertical(bmp);
				}
				if (diamond_around)
				{
					// The target square's side is (height + width)/√2. For example, 300 and 461
					// give 538. The bitmap is drawn on a black canvas rotated 45°, offset by half
					// its height, and the result is resized to diamond_maxpsize square.
					int dsize = (int)((bmp.Height + bmp.Width) / Math.Sqrt(2.0));
					SKBitmap result = BitmapHelpers.CreateBitmap(dsize, dsize);
					using (SKCanvas temp = new SKCanvas(result))
					{
						temp.Clear(SKColors.Black);
						temp.RotateDegrees(45f);
						int rdif = (int)(bmp.Height / 2f);
						temp.DrawBitmap(bmp, new SKPoint(rdif, -rdif), null);
					}
					bmp = BitmapHelpers.ResizeBitmap(result, (int)diamond_maxpsize, (int)diamond_maxpsize);
				}
			}
			return bmp;
		}

		/// <summary>
		/// Platform width minus both X margins when the selected machine's SectionDeadZone is on.
		/// For example, 96 − 2 − 3 = 91.
		/// </summary>
		public float GetUsableWidth()
		{
			if (AppSettings.GetSelectedMachine().SectionDeadZone)
			{
				return SizeX - DeadzoneXmin - DeadzoneXmax;
			}
			return SizeX;
		}

		/// <summary>
		/// Y counterpart of the usable width, based on this machine's own flag. For example, 54 − 0
		/// − 1 = 53.
		/// </summary>
		public float GetUsableDepth()
		{
			if (!this.SectionDeadZone)
			{
				return this.SizeY;
			}
			return this.SizeY - this.DeadzoneYmin - this.DeadzoneYmax;
		}

		/// <summary>
		/// This is the distance from the centre to the usable +X edge, not half the usable width.
		/// With 96 mm, Xmin 2 and Xmax 3 it returns 45, while GetHalfUsableSize gives (96 − 5)/2 =
		/// 45.5.
		/// </summary>
		public float GetHalfUsableWidth()
		{
			if (!this.SectionDeadZone)
			{
				return this.SizeX / 2f;
			}
			return this.SizeX / 2f - this.DeadzoneXmax;
		}

		/// <summary>
		/// Distance from the centre to the usable +Y edge; only DeadzoneYmax is subtracted.
		/// </summary>
		public float GetHalfUsableDepth()
		{
			if (!this.SectionDeadZone)
			{
				return this.SizeY / 2f;
			}
			return this.SizeY / 2f - this.DeadzoneYmax;
		}

		/// <summary>
		/// Usable −X edge. For example, −48 + 2 = −46 with a 2 mm Xmin margin; without dead zones
		/// it is −48.
		/// </summary>
		public float GetMinX()
		{
			if (!this.SectionDeadZone)
			{
				return -this.SizeX / 2f;
			}
			return -this.SizeX / 2f + this.DeadzoneXmin;
		}

		public float GetMinY()
		{
			if (!this.SectionDeadZone)
			{
				return -this.SizeY / 2f;
			}
			return -this.SizeY / 2f + this.DeadzoneYmin;
		}

		/// <summary>
		/// Same corners as GetMinX, GetMinY and the half-usable methods. GetBuildPlatformBounds
		/// uses them to make its box.
		/// </summary>
		public Vector2 GetMinCorner()
		{
			if (!this.SectionDeadZone)
			{
				return new Vector2(-this.SizeX / 2f, -this.SizeY / 2f);
			}
			return new Vector2(-this.SizeX / 2f + this.DeadzoneXmin, -this.SizeY / 2f + this.DeadzoneYmin);
		}

		public Vector2 GetMaxCorner()
		{
			if (!this.SectionDeadZone)
			{
				return new Vector2(this.SizeX / 2f, this.SizeY / 2f);
			}
			return new Vector2(this.SizeX / 2f - this.DeadzoneXmax, this.SizeY / 2f - this.DeadzoneYmax);
		}

		public Vector2 GetSizeVector()
		{
			return new Vector2(this.SizeX, this.SizeY);
		}

		/// <summary>
		/// Halves only X and Y. Z stays the full SizeZ, so the result is not a half-size box.
		/// </summary>
		public Vector3 GetHalfUsableSize()
		{
			return new Vector3(this.GetUsableWidth() / 2f, this.GetUsableDepth() / 2f, this.SizeZ);
		}

		public Vector3 GetUsableSize()
		{
			return new Vector3(this.GetUsableWidth(), this.GetUsableDepth(), this.SizeZ);
		}

		/// <summary>
		/// True when any margin is positive, regardless of SectionDeadZone. Negative or zero
		/// margins count as none.
		/// </summary>
		public bool HasDeadzone()
		{
			if (this.DeadzoneXmax > 0f || this.DeadzoneXmin > 0f || this.DeadzoneYmax > 0f)
			{
				return true;
			}
			return this.DeadzoneYmin > 0f;
		}

		/// <summary>
		/// Builds a platform slab whose top face is at z = 0 and whose bottom is at −height. It can
		/// be drilled with a centred grid of round holes. The mesh is written through StlcExporter
		/// to the temp file returned by GetPlatformStlPath, and PlatformStlFileName is set from Id.
		/// It returns string.Empty on success. On any exception it clears the file name and returns
		/// the error text with the exception message.
		/// </summary>
		public string GenerateBuildPlatformStl(bool holes, float height, int holecols, int holerows, float holediameter, float distx, float disty)
		{
			try
			{
				List<Vector2> outline = new List<Vector2>();
				float topz = 0f;
				float boxsizex = this.SizeX / 2f;
				float boxsizey = this.SizeY / 2f;
				outline.Add(new Vector2(-boxsizex, -boxsizey));
				outline.Add(new Vector2(boxsizex, -boxsizey));
				outline.Add(new Vector2(boxsizex, boxsizey));
				outline.Add(new Vector2(-boxsizex, boxsizey));
				List<List<Vector2>> planes = new List<List<Vector2>>();
				planes.Add(outline);
				List<List<Vector2>> planesbottom = new List<List<Vector2>>();
				planesbottom.Add(outline);
				List<List<Vector2>> holeplanes = new List<List<Vector2>>();
				if (holes && holecols > 0 && holerows > 0)
				{
					// The grid is centred on the platform. For example, SizeX 96 with 3 columns 20
					// apart gives startx = (96 − 40)/2 = 28 and hole x values 28 − 48 = −20, 0 and
					// 20. Rows work the same way on Y.
					float startx = (this.SizeX - (holecols - 1) * distx) / 2f;
					float starty = (this.SizeY - (holerows - 1) * disty) / 2f;
					for (int col = 0; col < holecols; col++)
					{
						for (int row = 0; row < holerows; row++)
						{
							float x = startx + col * distx - boxsizex;
							float y = starty + row * disty - boxsizey;
							// A circle with 12 segments is added only for centres that
							// ClassifyPoint does not report as 'o' against the outline, so grid
							// points falling off the platform get no hole.
							if (GeometryUtil.ClassifyPoint(outline, new Vector2(x, y)) != 'o')
							{
								holeplanes.Add(GeometryUtil.GenerateCircle(new Vector2(x, y), holediameter / 2f, 12, false));
							}
						}
					}
					if (holeplanes.Count > 0)
					{
						planes.AddRange(holeplanes);
						planesbottom.AddRange(holeplanes);
					}
				}
				List<Triangle> triangles = new List<Triangle>();
				// The bottom and top caps both carry the hole outlines. The outer wall joins the
				// outline ring at −height to the ring at 0.
				List<Triangle> bottom = HatchBuilder.BuildSegmentsFromGroups(planesbottom, -height + topz, true);
				List<Triangle> top = HatchBuilder.BuildSegmentsFromGroups(planes, topz, false);
				List<Triangle> sides = ContourBuilder.StitchRings(ContourBuilder.FlattenToPlaneZ(outline, topz - height), ContourBuilder.FlattenToPlaneZ(outline, topz), false);
				triangles.AddRange(top);
				triangles.AddRange(bottom);
				triangles.AddRange(sides);
				foreach (List<Vector2> hole in holeplanes)
				{
					// Hole walls pass the rings top first with the flag set, which is the reverse
					// of the outer wall's order and flag.
					List<Triangle> holewall = ContourBuilder.StitchRings(ContourBuilder.FlattenToPlaneZ(hole, topz), ContourBuilder.FlattenToPlaneZ(hole, topz - height), true);
					triangles.AddRange(holewall);
				}
				FaceMesh m2 = new FaceMesh(AppSettings.GetSettings().NodeColor, triangles);
				StlcExporter bin = new StlcExporter((NotifyHandler)null, (LogCallback)null, (Mesh)m2, ResourceStrings.GetString(1582483859), false);
				MemoryStream stream = bin.BuildBinaryStream();
				PlatformStlFileName = ResourceStrings.GetString(1582483844) + Id.ToString() + ResourceStrings.GetString(1582503111);
				using (FileStream file = new FileStream(GetPlatformStlPath(), FileMode.Create))
				{
					stream.WriteTo(file);
				}
				stream.Dispose();
			}
			catch (Exception e)
			{
				// Clearing the name means a failed generation leaves no file reference behind,
				// which PrepareForSave and GetPlatformStlPath would otherwise try to use.
				PlatformStlFileName = string.Empty;
				return ResourceStrings2.StlError() + ResourceStrings.GetString(1582503551) + e.Message;
			}
			return string.Empty;
		}

		/// <summary>
		/// Clears Default on every other machine in the settings, matched by Id, then flips this
		/// machine's flag. For example, toggling B while A is default leaves only B default;
		/// toggling A while A is default leaves no default machine at all.
		/// </summary>
		public void ToggleDefault()
		{
			foreach (Machine element in AppSettings.GetSettings().Machines2.Where(IsOtherMachine))
			{
				element.Default = false;
			}
			this.Default = !this.Default;
		}

		/// <summary>
		/// Every profile whose PId differs loses Default, and the matching profile flips its flag.
		/// Toggling the current default therefore leaves none, and profiles sharing the same PId
		/// all flip together.
		/// </summary>
		public void UpdatePrintProfileDefaults(Guid profileid)
		{
			foreach (PrintProfile p in this.printprofiles)
			{
				if (p.PId != profileid)
				{
					p.Default = false;
					continue;
				}
				p.Default = !p.Default;
			}
		}

		/// <summary>
		/// Same rule as the print-profile version, matched on SId.
		/// </summary>
		public void UpdateSupportProfileDefaults(Guid profileid)
		{
			foreach (SupportProfile p in this.supportprofiles)
			{
				if (p.SId != profileid)
				{
					p.Default = false;
					continue;
				}
				p.Default = !p.Default;
			}
		}

		/// <summary>
		/// Collects the non-empty CustomSetting1Key to CustomSetting5Key values of every print
		/// profile, in first-seen order, with exact-match duplicates left out. For example,
		/// profiles with keys (a, b) and (b, c) give a, b, c.
		/// </summary>
		public List<string> GetCustomSettingKeys()
		{
			List<string> l = new List<string>();
			foreach (PrintProfile p in this.printprofiles)
			{
				if (!string.IsNullOrEmpty(p.CustomSetting1Key) && !l.Contains(p.CustomSetting1Key))
				{
					l.Add(p.CustomSetting1Key);
				}
				if (!string.IsNullOrEmpty(p.CustomSetting2Key) && !l.Contains(p.CustomSetting2Key))
				{
					l.Add(p.CustomSetting2Key);
				}
				if (!string.IsNullOrEmpty(p.CustomSetting3Key) && !l.Contains(p.CustomSetting3Key))
				{
					l.Add(p.CustomSetting3Key);
				}
				if (!string.IsNullOrEmpty(p.CustomSetting4Key) && !l.Contains(p.CustomSetting4Key))
				{
					l.Add(p.CustomSetting4Key);
				}
				if (!string.IsNullOrEmpty(p.CustomSetting5Key) && !l.Contains(p.CustomSetting5Key))
				{
					l.Add(p.CustomSetting5Key);
				}
			}
			return l;
		}

		public float GetQuarterSizeY()
		{
			return this.SizeY / 4f;
		}

		public Vector3 GetOrigin()
		{
			return new Vector3(this.OriginX, this.OriginY, 0f);
		}

		/// <summary>
		/// Spans the full platform from centre −size/2 to +size/2 with Z from 0 to SizeZ, ignoring
		/// dead zones; GetBuildPlatformBounds below applies them.
		/// </summary>
		public BoundingBox GetBuildVolumeBounds()
		{
			Vector3 lowerleft = new Vector3(-this.SizeX / 2f, -this.SizeY / 2f, 0f);
			Vector3 upperright = new Vector3(this.SizeX / 2f, this.SizeY / 2f, this.SizeZ);
			return new BoundingBox(lowerleft, upperright);
		}

		public BoundingBox GetBuildPlatformBounds()
		{
			Vector2 min = this.GetMinCorner();
			Vector2 max = this.GetMaxCorner();
			Vector3 lowerleft = new Vector3(min.X, min.Y, 0f);
			Vector3 upperright = new Vector3(max.X, max.Y, this.SizeZ);
			return new BoundingBox(lowerleft, upperright);
		}

		/// <summary>
		/// Returns a new empty list on every call, so callers may fill it without affecting the
		/// machine; CreateAlmList behaves the same way.
		/// </summary>
		public List<ListElement> GetAlmList()
		{
			return new List<ListElement>();
		}

		public static List<ListElement> CreateAlmList()
		{
			return new List<ListElement>();
		}

		/// <summary>
		/// Starts from every PrintProfileCommand value and removes those named in
		/// ButtonsPrintProfileRemoved. Entries that fail to parse are ignored, as is the member
		/// whose value is 0.
		/// </summary>
		public List<PrintProfileCommand> GetPrintProfileCommands()
		{
			List<PrintProfileCommand> p = new List<PrintProfileCommand>();
			foreach (PrintProfileCommand key in Enum.GetValues(typeof(PrintProfileCommand)))
			{
				p.Add(key);
			}
			if (!string.IsNullOrEmpty(this.ButtonsPrintProfileRemoved))
			{
				PrintProfileCommand aa = PrintProfileCommand.Unknown;
				string[] array = this.ButtonsPrintProfileRemoved.Split(',', StringSplitOptions.RemoveEmptyEntries);
				foreach (string s in array)
				{
					// Enum.TryParse is case-sensitive here and also accepts numeric text, so "2"
					// removes the member with value 2.
					if (Enum.TryParse<PrintProfileCommand>(s, out aa) && aa != 0)
					{
						p.Remove(aa);
					}
				}
			}
			return p;
		}

		/// <summary>
		/// Same filtering as GetPrintProfileCommands, driven by ButtonsSupportProfileRemoved.
		/// </summary>
		public List<SupportProfileCommand> GetSupportProfileCommands()
		{
			List<SupportProfileCommand> p = new List<SupportProfileCommand>();
			foreach (SupportProfileCommand key in Enum.GetValues(typeof(SupportProfileCommand)))
			{
				p.Add(key);
			}
			if (!string.IsNullOrEmpty(this.ButtonsSupportProfileRemoved))
			{
				SupportProfileCommand aa = SupportProfileCommand.Unknown;
				string[] array = this.ButtonsSupportProfileRemoved.Split(',', StringSplitOptions.RemoveEmptyEntries);
				foreach (string s in array)
				{
					if (Enum.TryParse<SupportProfileCommand>(s, out aa) && aa != 0)
					{
						p.Remove(aa);
					}
				}
			}
			return p;
		}

		/// <summary>
		/// Predicate for ToggleDefault: machines are compared by Id, not by reference, so a
		/// separate object with the same Id counts as this machine.
		/// </summary>
		private bool IsOtherMachine(Machine q)
		{
			return q.Id != this.Id;
		}
	}
}

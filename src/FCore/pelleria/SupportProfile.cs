/*
 * Holds one support-generation profile for a machine. It carries identity and display data, flat
 * tip and foot values from version-1 profiles, and one settings object per support structure or
 * accessory. The machine constructor first stores a fallback thumbnail in SImage, then builds a
 * lattice-split profile at Version 2 and sizes most structure settings from the medium preset
 * through ApplyDimensions. The parameterless constructor leaves field defaults and Version 1 in
 * place; MigrateSettings later lifts version-1 flat values into the lattice-split settings. The
 * Get* switches read sizes, names and icons from the settings object chosen by
 * SupportStructureType, while RenderPreview builds badged thumbnails and Duplicate, SaveToFile and
 * WriteXml copy or persist the profile.
 */
using FCore.objects;
using SkiaSharp;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace FCore.pelleria
{
	/// <summary>
	/// [Serializable] marks the class for runtime serializers. The XML format written by WriteXml
	/// comes from XmlSerializer, which does not look at this attribute.
	/// </summary>
	[Serializable]
	public sealed class SupportProfile : IThumbnailProvider
	{
		/// <summary>
		/// Schema version checked by MigrateSettings. A profile still at 1 gets its flat tip and
		/// foot values copied into the lattice-split settings. The machine constructor sets 2
		/// directly, so its profiles skip that step.
		/// </summary>
		public int Version = 1;

		/// <summary>
		/// Backing flag for Default. It adds the " (default)" suffix in GetDisplayName and the star
		/// badge in RenderPreview, and Duplicate always clears it on the copy.
		/// </summary>
		private bool Pdefault;
		private Guid PSId;
		private Guid PSMachineId;
		private string PSUniqueKey;
		private string PSBadge;
		private string PSBadgeBgColor;
		private string PSBadgeTextColor;
		private string PSName;
		private bool PSArchived;
		private bool PSLocked;
		/// <summary>
		/// PNG bytes of the profile's picture. When set, RenderPreview decodes them instead of
		/// using the cached fallback icon; the machine constructor fills them with that fallback,
		/// encoded once.
		/// </summary>
		private byte[] PSImage;

		/// <summary>
		/// A percentage. MigrateSettings divides by Density / 100, so 100 leaves the derived
		/// sampling distance unscaled and 50 doubles it.
		/// </summary>
		private float PDensity = 100f;
		private SupportStructureType PSupportStructureType;
		private SupportFootType PSupportFootType = SupportFootType.None;

		private bool PZMinima = true;
		private float PZMinimaTipMultiplier = 1.2f;

		/// <summary>
		/// Sampling on critical surfaces. For version-1 profiles, MigrateSettings rewrites the
		/// flag, density, offset and border flag; the angle and small-surface options keep their
		/// stored values.
		/// </summary>
		private bool PCriticalSurface = true;
		private float PCriticalSurfaceDensity = 2f;
		private PointSampling PPointSampling = PointSampling.Grid;
		private float PCriticalSurfaceOffset;
		private bool PCriticalSurfaceSampleBorder = true;
		private float PCriticalAngle = 30f;
		private bool PIgnoreSmallSurfaces;
		private float PIgnoreSmallSurfacesAmount;

		/// <summary>
		/// Sampling on non-critical surfaces. Migration turns it off, sets its density to five
		/// times the critical one, and copies PointSampling into its own sampling mode.
		/// </summary>
		private bool PNonCriticalSurface = true;
		private float PNonCriticalSurfaceDensity = 2f;
		private PointSampling PNonCriticalSurfacePointSampling = PointSampling.Grid;
		private float PNonCriticalSurfaceOffset;
		private bool PNonCriticalSurfaceSampleBorder;
		private float PNonCriticalAngle = 60f;
		private bool PNonCriticalSurfaceIgnoreSmall;
		private float PNonCriticalSurfaceMinSize;

		/// <summary>
		/// Crease sampling. Migration switches it on only when PointPlacement includes creases, and
		/// gives it the same density as critical surfaces.
		/// </summary>
		private bool PCrease = true;
		private float PCreaseDensity = 2f;
		private bool PCreaseOffset = true;
		private float PCreaseOffsetAmount = 0.5f;
		private bool PIgnoreSmallCreases;
		private float PIgnoreSmallCreasesAmount;

		/// <summary>
		/// Read by GetPlaceAboveBaseText, which prints the amount in millimetres with one decimal;
		/// the machine constructor turns it on at 8.
		/// </summary>
		private bool PPlaceAboveBase;
		private float PPlaceAboveBaseAmount;

		private bool PInternalSupports;
		private int PInternalSupportFeetCount;
		private float PInternalSupportsLowerBorder;
		private bool PInternalSupportsLowerBorderProps;

		private bool PStructureSegments;
		private int PStructureSegmentsX;
		private int PStructureSegmentsY;

		/// <summary>
		/// Flat geometry values as stored by version-1 profiles. MigrateSettings copies them into
		/// SupportLatticeSplitSetting and ApplyGeometry overwrites them, but ApplyDimensions leaves
		/// them untouched.
		/// </summary>
		private float PTipDiameter = 0.5f;
		private float PDiameter = 1f;
		private PointPlacement PPointPlacement = PointPlacement.SurfacesOnly;
		private float PFootDiameterTop = 4f;
		private float PFootDiameterBottom = 5f;
		private bool PFootAddBaseplate;
		private float PDiameterWideningFactor = 2f;
		private bool PFootAbsoluteFootSizes = true;
		private float PTopBeamJointMultiplier = 1.2f;
		private float PTipContactDepth = 0.1f;
		private float PTipBeamDiameter = 0.4f;
		private float PFootHeight = 1f;
		private float PTopBeamLength = 4f;

		/// <summary>
		/// One settings object per structure or accessory. Each starts as a new instance and is
		/// resized by ApplyDimensions or ApplyGeometry; Duplicate reassigns every one of them on
		/// the copy from its CreateInstance.
		/// </summary>
		public FSupportSingleSettings SupportSingleSetting = new FSupportSingleSettings();
		public FSupportLatticeSettings SupportLatticeSetting = new FSupportLatticeSettings();
		public FSupportTreeSettings SupportTreeSetting = new FSupportTreeSettings();
		public FSupportInternalSettings SupportInternalSetting = new FSupportInternalSettings();
		public FSupportInternalTreeSettings SupportInternalTreeSetting = new FSupportInternalTreeSettings();
		public FSupportBasePlateSetting SupportBasePlateSetting = new FSupportBasePlateSetting();
		public FSupportBaseConnectorSettings SupportBaseConnectorSetting = new FSupportBaseConnectorSettings();
		public FDrainageHoleSettings DrainageHoleSettings = new FDrainageHoleSettings();
		public FSupportFeetConnectorSettings SupportFeetConnectorSettings = new FSupportFeetConnectorSettings();
		public FSupportBasicSettings SupportBasicSettings = new FSupportBasicSettings();
		public FSupportInternalPropSettings SupportInternalPropSettings = new FSupportInternalPropSettings();
		public FSupportCrossSettings SupportCrossSettings = new FSupportCrossSettings();
		public FSupportLargeLatticeSettings SupportLargeLatticeSettings = new FSupportLargeLatticeSettings();
		public FSupportLatticeSplitSettings SupportLatticeSplitSetting = new FSupportLatticeSplitSettings();

		/// <summary>
		/// Builds a ready-to-use lattice-split profile for the given machine. Order matters for the
		/// picture: RenderPreview runs while SImage is still null, so it returns the 150-pixel
		/// fallback icon, or a blank bitmap. That bitmap is encoded to PNG and stored, and later
		/// previews decode those bytes.
		/// </summary>
		public SupportProfile(Guid machine)
		{
			var r2 = RenderPreview(150, false);
			using (var ms = new System.IO.MemoryStream())
			{
				// Quality 100 is the encoder's highest setting. r2 is not disposed here because at
				// size 150 it may be the shared cached icon.
				r2.Encode(SKEncodedImageFormat.Png, 100).SaveTo(ms);
				this.SImage = ms.ToArray();
			}

			// A fresh id for each profile; Duplicate also issues a new one for its copy.
			this.SId = Guid.NewGuid();
			this.SMachineId = machine;
			this.SName = "Lattice Default";
			// The structure the profile's own getters read for Default (the generator builds no Default).
			this.SupportStructureType = SupportStructureType.LatticeSplit;
			// Sampling and placement defaults for this profile. PointPlacement and PointSampling
			// differ from the field initializers, which are SurfacesOnly and Grid.
			Density = 100;
			CriticalAngle = 30;
			CreaseOffset = true;
			CreaseOffsetAmount = 0.5f;
			PointPlacement = PointPlacement.CreasesAndSurfaces;
			PointSampling = PointSampling.Random;
			PlaceAboveBase = true;
			PlaceAboveBaseAmount = 8;
			StructureSegments = false;
			StructureSegmentsX = 2;
			StructureSegmentsY = 2;

			// Internal supports start on, with a lower border of 10, props at that border, and 3
			// feet.
			InternalSupports = true;
			InternalSupportsLowerBorder = 10;
			InternalSupportsLowerBorderProps = true;
			InternalSupportFeetCount = 3;

			// The medium preset is (1.5, 0.8, 1.5). Y goes in as the tip diameter and X as the
			// column, so ApplyDimensions gets 0.8 for the tip, 1.5 for the column and 1.5 for the
			// foot height.
			Coordinate3 d = CreateMediumPreset();
			ApplyDimensions(d.Y, d.X, d.Z);

			// Set last, and to 2, so MigrateSettings sees this profile as current and does not
			// rerun the version-1 upgrade over the values set above.
			Version = 2;
		}

		/// <summary>
		/// Leaves every field at its initializer, including Version 1 and default settings objects.
		/// XmlSerializer needs this constructor, and a file without a Version element stays at 1
		/// for MigrateSettings.
		/// </summary>
		public SupportProfile()
		{

		}

		public bool Default
		{
			get { return Pdefault; }
			set { Pdefault = value; }
		}

		public Guid SId
		{
			get { return PSId; }
			set { PSId = value; }
		}

		public Guid SMachineId
		{
			get { return PSMachineId; }
			set { PSMachineId = value; }
		}

		public string SUniqueKey
		{
			get { return PSUniqueKey; }
			set { PSUniqueKey = value; }
		}

		public string SBadge
		{
			get { return PSBadge; }
			set { PSBadge = value; }
		}

		public string SBadgeBgColor
		{
			get { return PSBadgeBgColor; }
			set { PSBadgeBgColor = value; }
		}

		public string SBadgeTextColor
		{
			get { return PSBadgeTextColor; }
			set { PSBadgeTextColor = value; }
		}

		public string SName
		{
			get { return PSName; }
			set { PSName = value; }
		}

		public bool SArchived
		{
			get { return PSArchived; }
			set { PSArchived = value; }
		}

		public bool SLocked
		{
			get { return PSLocked; }
			set { PSLocked = value; }
		}

		public byte[] SImage
		{
			get { return PSImage; }
			set { PSImage = value; }
		}

		public float Density
		{
			get { return PDensity; }
			set { PDensity = value; }
		}

		/// <summary>
		/// Selects which settings object GetTopDiameter, GetMiddleDiameter and GetFootHeight read,
		/// and which name and icon are shown for the profile.
		/// </summary>
		public SupportStructureType SupportStructureType
		{
			get { return PSupportStructureType; }
			set { PSupportStructureType = value; }
		}

		public SupportFootType SupportFootType
		{
			get { return PSupportFootType; }
			set { PSupportFootType = value; }
		}

		public bool ZMinima
		{
			get { return PZMinima; }
			set { PZMinima = value; }
		}

		public float ZMinimaTipMultiplier
		{
			get { return PZMinimaTipMultiplier; }
			set { PZMinimaTipMultiplier = value; }
		}

		public bool CriticalSurface
		{
			get { return PCriticalSurface; }
			set { PCriticalSurface = value; }
		}

		public float CriticalSurfaceDensity
		{
			get { return PCriticalSurfaceDensity; }
			set { PCriticalSurfaceDensity = value; }
		}

		public PointSampling PointSampling
		{
			get { return PPointSampling; }
			set { PPointSampling = value; }
		}

		public float CriticalSurfaceOffset
		{
			get { return PCriticalSurfaceOffset; }
			set { PCriticalSurfaceOffset = value; }
		}

		public bool CriticalSurfaceSampleBorder
		{
			get { return PCriticalSurfaceSampleBorder; }
			set { PCriticalSurfaceSampleBorder = value; }
		}

		public float CriticalAngle
		{
			get { return PCriticalAngle; }
			set { PCriticalAngle = value; }
		}

		public bool IgnoreSmallSurfaces
		{
			get { return PIgnoreSmallSurfaces; }
			set { PIgnoreSmallSurfaces = value; }
		}

		public float IgnoreSmallSurfacesAmount
		{
			get { return PIgnoreSmallSurfacesAmount; }
			set { PIgnoreSmallSurfacesAmount = value; }
		}

		public bool NonCriticalSurface
		{
			get { return PNonCriticalSurface; }
			set { PNonCriticalSurface = value; }
		}

		public float NonCriticalSurfaceDensity
		{
			get { return PNonCriticalSurfaceDensity; }
			set { PNonCriticalSurfaceDensity = value; }
		}

		public PointSampling NonCriticalSurfacePointSampling
		{
			get { return PNonCriticalSurfacePointSampling; }
			set { PNonCriticalSurfacePointSampling = value; }
		}

		public float NonCriticalSurfaceOffset
		{
			get { return PNonCriticalSurfaceOffset; }
			set { PNonCriticalSurfaceOffset = value; }
		}

		public bool NonCriticalSurfaceSampleBorder
		{
			get { return PNonCriticalSurfaceSampleBorder; }
			set { PNonCriticalSurfaceSampleBorder = value; }
		}

		public float NonCriticalAngle
		{
			get { return PNonCriticalAngle; }
			set { PNonCriticalAngle = value; }
		}

		public bool NonCriticalSurfaceIgnoreSmall
		{
			get { return PNonCriticalSurfaceIgnoreSmall; }
			set { PNonCriticalSurfaceIgnoreSmall = value; }
		}

		public float NonCriticalSurfaceMinSize
		{
			get { return PNonCriticalSurfaceMinSize; }
			set { PNonCriticalSurfaceMinSize = value; }
		}

		public bool Crease
		{
			get { return PCrease; }
			set { PCrease = value; }
		}

		public float CreaseDensity
		{
			get { return PCreaseDensity; }
			set { PCreaseDensity = value; }
		}

		public bool CreaseOffset
		{
			get { return PCreaseOffset; }
			set { PCreaseOffset = value; }
		}

		public float CreaseOffsetAmount
		{
			get { return PCreaseOffsetAmount; }
			set { PCreaseOffsetAmount = value; }
		}

		public bool IgnoreSmallCreases
		{
			get { return PIgnoreSmallCreases; }
			set { PIgnoreSmallCreases = value; }
		}

		public float IgnoreSmallCreasesAmount
		{
			get { return PIgnoreSmallCreasesAmount; }
			set { PIgnoreSmallCreasesAmount = value; }
		}

		public bool PlaceAboveBase
		{
			get { return PPlaceAboveBase; }
			set { PPlaceAboveBase = value; }
		}

		public float PlaceAboveBaseAmount
		{
			get { return PPlaceAboveBaseAmount; }
			set { PPlaceAboveBaseAmount = value; }
		}

		public bool InternalSupports
		{
			get { return PInternalSupports; }
			set { PInternalSupports = value; }
		}

		public int InternalSupportFeetCount
		{
			get { return PInternalSupportFeetCount; }
			set { PInternalSupportFeetCount = value; }
		}

		public float InternalSupportsLowerBorder
		{
			get { return PInternalSupportsLowerBorder; }
			set { PInternalSupportsLowerBorder = value; }
		}

		public bool InternalSupportsLowerBorderProps
		{
			get { return PInternalSupportsLowerBorderProps; }
			set { PInternalSupportsLowerBorderProps = value; }
		}

		public bool StructureSegments
		{
			get { return PStructureSegments; }
			set { PStructureSegments = value; }
		}

		public int StructureSegmentsX
		{
			get { return PStructureSegmentsX; }
			set { PStructureSegmentsX = value; }
		}

		public int StructureSegmentsY
		{
			get { return PStructureSegmentsY; }
			set { PStructureSegmentsY = value; }
		}

		public float TipDiameter
		{
			get { return PTipDiameter; }
			set { PTipDiameter = value; }
		}

		public float Diameter
		{
			get { return PDiameter; }
			set { PDiameter = value; }
		}

		/// <summary>
		/// MigrateSettings reads this to decide whether crease sampling and critical-surface
		/// sampling stay on.
		/// </summary>
		public PointPlacement PointPlacement
		{
			get { return PPointPlacement; }
			set { PPointPlacement = value; }
		}

		public float FootDiameterTop
		{
			get { return PFootDiameterTop; }
			set { PFootDiameterTop = value; }
		}

		public float FootDiameterBottom
		{
			get { return PFootDiameterBottom; }
			set { PFootDiameterBottom = value; }
		}

		/// <summary>
		/// Read only by MigrateSettings, which maps true to SupportFootType.BasePlate and false to
		/// None.
		/// </summary>
		public bool FootAddBaseplate
		{
			get { return PFootAddBaseplate; }
			set { PFootAddBaseplate = value; }
		}

		public float DiameterWideningFactor
		{
			get { return PDiameterWideningFactor; }
			set { PDiameterWideningFactor = value; }
		}

		public bool FootAbsoluteFootSizes
		{
			get { return PFootAbsoluteFootSizes; }
			set { PFootAbsoluteFootSizes = value; }
		}

		public float TopBeamJointMultiplier
		{
			get { return PTopBeamJointMultiplier; }
			set { PTopBeamJointMultiplier = value; }
		}

		public float TipContactDepth
		{
			get { return PTipContactDepth; }
			set { PTipContactDepth = value; }
		}

		public float TipBeamDiameter
		{
			get { return PTipBeamDiameter; }
			set { PTipBeamDiameter = value; }
		}

		public float FootHeight
		{
			get { return PFootHeight; }
			set { PFootHeight = value; }
		}

		public float TopBeamLength
		{
			get { return PTopBeamLength; }
			set { PTopBeamLength = value; }
		}

		/// <summary>
		/// Returns a copy for another machine, with a new id, the suffix appended to the name, and
		/// Default cleared. MemberwiseClone copies value fields and shares reference fields, so the
		/// SImage byte array stays shared with the original. Every settings object is reassigned
		/// below.
		/// </summary>
		public SupportProfile Duplicate(Guid machine, bool copyLock, string namePostfix)
		{
			var r = (SupportProfile)this.MemberwiseClone();
			r.SId = Guid.NewGuid();
			// String concatenation treats a null name as empty, so a nameless profile with suffix
			// " copy" becomes " copy".
			r.SName = r.SName + namePostfix;
			r.SMachineId = machine;
			r.Default = false;

			if (copyLock)
			{
				if (this.SLocked)
				{
					r.SLocked = false;
				}
			}

			// All fourteen settings references are replaced, each with its own CreateInstance
			// result cast back to its type. Any one left out would keep pointing at the original's
			// object after MemberwiseClone.
			r.SupportSingleSetting = (FSupportSingleSettings)SupportSingleSetting.CreateInstance();
			r.SupportLatticeSetting = (FSupportLatticeSettings)SupportLatticeSetting.CreateInstance();
			r.SupportTreeSetting = (FSupportTreeSettings)SupportTreeSetting.CreateInstance();
			r.SupportInternalSetting = (FSupportInternalSettings)SupportInternalSetting.CreateInstance();
			r.SupportInternalTreeSetting = (FSupportInternalTreeSettings)SupportInternalTreeSetting.CreateInstance();
			r.SupportBasePlateSetting = (FSupportBasePlateSetting)SupportBasePlateSetting.CreateInstance();
			r.SupportLatticeSplitSetting = (FSupportLatticeSplitSettings)SupportLatticeSplitSetting.CreateInstance();
			r.DrainageHoleSettings = (FDrainageHoleSettings)DrainageHoleSettings.CreateInstance();
			r.SupportBaseConnectorSetting = (FSupportBaseConnectorSettings)SupportBaseConnectorSetting.CreateInstance();
			r.SupportFeetConnectorSettings = (FSupportFeetConnectorSettings)SupportFeetConnectorSettings.CreateInstance();
			r.SupportBasicSettings = (FSupportBasicSettings)SupportBasicSettings.CreateInstance();
			r.SupportInternalPropSettings = (FSupportInternalPropSettings)SupportInternalPropSettings.CreateInstance();
			r.SupportCrossSettings = (FSupportCrossSettings)SupportCrossSettings.CreateInstance();
			r.SupportLargeLatticeSettings = (FSupportLargeLatticeSettings)SupportLargeLatticeSettings.CreateInstance();

			return r;
		}

		/// <summary>
		/// Appends " (default)" to the default profile's name, so "Lattice Default" shows as
		/// "Lattice Default (default)". It reads the field directly, so a null name on the default
		/// profile gives just " (default)".
		/// </summary>
		public string GetDisplayName()
		{
			if (Default)
			{
				return PSName + " (default)";
			}
			else
			{
				return PSName;
			}
		}

		/// <summary>
		/// Upgrades a version-1 profile in place. Once Version is 2 or more it does nothing, so
		/// calling it again has no effect.
		/// </summary>
		public void MigrateSettings()
		{
			if (this.Version < 2)
			{
				// Version is raised first. The rest of the block only assigns fields and has no
				// early exit.
				this.Version = 2;

				// Sampling distance from tip size and density. With the defaults TipDiameter 0.5
				// and Density 100 it is 0.5 * 4 / 1 = 2; at Density 50 it is 4. Density 0 gives an
				// infinite float rather than an exception.
				float targetDensity = TipDiameter * 4 / (Density / 100f);

				CriticalSurfaceDensity = targetDensity;

				// CreasesAndSurfaces turns on both crease and critical-surface sampling.
				// CreasesOnly or SurfacesOnly turns on just one of them.
				Crease = (this.PointPlacement == PointPlacement.CreasesAndSurfaces || this.PointPlacement == PointPlacement.CreasesOnly);
				CreaseDensity = targetDensity;

				CriticalSurface = (this.PointPlacement == PointPlacement.CreasesAndSurfaces || this.PointPlacement == PointPlacement.SurfacesOnly);
				CriticalSurfaceSampleBorder = true;
				CriticalSurfaceOffset = 0;
				// Non-critical sampling is five times sparser, so 2 becomes 10. It starts switched
				// off and ignores patches below size 10.
				NonCriticalSurfaceDensity = targetDensity * 5;
				NonCriticalSurface = false;
				NonCriticalSurfaceOffset = 0;
				NonCriticalSurfaceSampleBorder = false;
				NonCriticalSurfaceMinSize = 10;
				NonCriticalSurfaceIgnoreSmall = true;

				NonCriticalSurfacePointSampling = this.PointSampling;

				// The flat tip, beam, foot and diameter values move into the lattice-split
				// settings. Those are what the getters read for SplitScaffolding and for their
				// default branch.
				SupportLatticeSplitSetting.DiameterTop = TipDiameter;
				SupportLatticeSplitSetting.TipBeamDiameter = TipBeamDiameter;
				SupportLatticeSplitSetting.TipContactDepth = TipContactDepth;
				SupportLatticeSplitSetting.DiameterFootBottom = FootDiameterBottom;
				SupportLatticeSplitSetting.DiameterFootTop = FootDiameterTop;
				SupportLatticeSplitSetting.FootHeight = FootHeight;
				SupportLatticeSplitSetting.UseAbsoluteFootDiameters = this.FootAbsoluteFootSizes;
				SupportLatticeSplitSetting.Diameter = Diameter;
				SupportLatticeSplitSetting.TopJointThicknessMultiplier = TopBeamJointMultiplier;
				SupportLatticeSplitSetting.DiameterScaleFactor = DiameterWideningFactor;
				SupportLatticeSplitSetting.TopBeamLength = TopBeamLength;

				if (FootAddBaseplate)
				{
					SupportFootType = SupportFootType.BasePlate;
				}
				else
				{
					SupportFootType = SupportFootType.None;
				}
			}
		}

		/// <summary>
		/// IThumbnailProvider entry point; it never draws the size badge.
		/// </summary>
		public SKBitmap GetThumbnail(int size)
		{
			return RenderPreview(size, false);
		}

		/// <summary>
		/// Returns a size-by-size bitmap the caller owns, except at size 150, where the source
		/// bitmap comes back unscaled and unbadged and may be the shared cached icon. At other
		/// sizes the source is scaled onto a blank canvas and overlaid with an optional size badge,
		/// a star for Default, an icon when locked, and a text strip when SBadge is set.
		/// </summary>
		public SKBitmap RenderPreview(int size, bool sizeBadge)
		{
			SKBitmap bitmap = null;
			SKBitmap cachedIcon = null;

			if (this.SImage != null)
			{
				// SKBitmap.Decode returns null for bytes it cannot read, which leads to the blank
				// bitmap below.
				bitmap = SKBitmap.Decode(this.SImage);
			}
			else
			{
				bitmap = cachedIcon = IconCache.GetIcon(typeof(StrokeSamplePattern), size);
			}

			if (bitmap == null)
			{
				// A blank fallback of the requested size. It is not the cached icon, so it is
				// disposed at the end when size is not 150.
				bitmap = new SKBitmap(size, size, false);
			}

			// 150 is the size the machine constructor stores. At that size no scaling, badges or
			// disposal happen.
			if (size == 150)
			{
				return bitmap;
			}

			SKBitmap output = DrawingHelpers.CreateBlankBitmap(size, size);

			using (var canvas = new SKCanvas(output))
			{
				using (var paint = new SKPaint())
				{
					paint.FilterQuality = SKFilterQuality.High;
					paint.IsAntialias = true;

					SKRect mainImageRect = new SKRect(0, 0, size, size);
					// Drawing into the full rectangle scales the source to fill size by size,
					// whatever its own dimensions.
					canvas.DrawBitmap(bitmap, mainImageRect, paint);

					if (sizeBadge)
					{
						SKBitmap sBadge = IconCache.GetIcon(typeof(CurveDemoPage), null);
						// Bottom-right corner. The right and bottom edges stop 3 pixels short
						// while the top-left corner uses the badge's full size, so the badge is
						// drawn 3 pixels narrower and shorter than its bitmap.
						SKRect sBadgeRect = new SKRect(size - sBadge.Width, size - sBadge.Height, size - 3, size - 3);
						canvas.DrawBitmap(sBadge, sBadgeRect, paint);
					}

					if (this.Default)
					{
						var def = IconCache.GetIcon(typeof(StarShape), null);
						// Top-right corner, inset 3 pixels from the top and right edges, at the
						// icon's own size.
						SKRect defrect = new SKRect(size - def.Width - 3, 3, size - 3, 3 + def.Height);
						canvas.DrawBitmap(def, defrect, paint);
					}

					if (this.SLocked)
					{
						var lBadge = IconCache.GetIcon(typeof(ArcIconDrawing2), null);
						SKRect lBadgeRect = new SKRect(3, 3, lBadge.Width + 3, 3 + lBadge.Height);
						// Top-left corner, inset 3 pixels. It is drawn with a null paint, so the
						// high filter quality and antialiasing set above do not apply to it.
						canvas.DrawBitmap(lBadge, lBadgeRect, null);
					}
				}

				// The text strip covers the bottom quarter. size * 3 / 4 is integer arithmetic, so
				// for size 50 the strip starts at 37, not 37.5.
				if (!string.IsNullOrEmpty(SBadge))
				{
					SKColor badgebg = DrawingHelpers.ParseColor(this.SBadgeBgColor);
					SKColor badgetext = DrawingHelpers.ParseColor(this.SBadgeTextColor);

					string badger = SBadge.Trim();
					SKRect badgeRect = new SKRect(0, size * 3 / 4, size, size);

					using (var paint = new SKPaint())
					{
						paint.Style = SKPaintStyle.Fill;
						paint.Color = badgebg;
						canvas.DrawRect(badgeRect, paint);
					}

					using (var paint = new SKPaint())
					{
						paint.Color = SKColors.Black;
						paint.IsAntialias = true;
						// A black line along the strip's top edge separates it from the image
						// above.
						canvas.DrawLine(0, size * 3 / 4, size, size * 3 / 4, paint);
					}

					DrawingHelpers.DrawFittedText(canvas, badger, ColorPalette.GetFontAgainstWidth(badger), badgetext, badgeRect, 4, true);
				}
			}

			// The source is disposed once it is drawn into output, unless it is the shared cached
			// icon. Only output goes back to the caller.
			if (bitmap != cachedIcon)
			{
				// A decoded or blank source is freed here, and only the cached icon survives.
				bitmap.Dispose();
			}

			return output;
		}

		/// <summary>
		/// Localized name for each structure type. Default and any type without its own case,
		/// LatticeSplit among them, return the literal "Unknown".
		/// </summary>
		public string GetStructureName()
		{
			switch (this.SupportStructureType)
			{
				case (SupportStructureType.SplitScaffolding):
					{
						return LocalizedStrings.LocalizedText1533();
					}
				case (SupportStructureType.SinglePoles):
					{
						return LocalizedStrings.LocalizedText0523();
					}
				case (SupportStructureType.Lattice):
					{
						return LocalizedStrings.ResourceText294();
					}

				case (SupportStructureType.CrossSupport):
					{
						return LocalizedStrings.LocalizedText2032478070();
					}

				case (SupportStructureType.Default):
				default:
					{
						return "Unknown";
					}
			}
		}

		/// <summary>
		/// Same case mapping as GetStructureName, with EmptyPattern as the icon for Default and any
		/// other unmatched type.
		/// </summary>
		public SKBitmap GetStructureIcon(int size)
		{
			switch (this.SupportStructureType)
			{
				case (SupportStructureType.SplitScaffolding):
					{
						return IconCache.GetIcon(typeof(FrameIcon), size);
					}
				case (SupportStructureType.SinglePoles):
					{
						return IconCache.GetIcon(typeof(SinglePoleIcon), size);
					}
				case (SupportStructureType.Lattice):
					{
						return IconCache.GetIcon(typeof(ShapeSetupA), size);
					}
				case (SupportStructureType.CrossSupport):
					{
						return IconCache.GetIcon(typeof(QuadSampleScene), size);
					}
				case (SupportStructureType.Default):
				default:
					{
						return IconCache.GetIcon(typeof(EmptyPattern), size);
					}
			}
		}

		/// <summary>
		/// Tip diameter of the active structure. SplitScaffolding, Default and unmatched types,
		/// including the LatticeSplit set by the machine constructor, read the lattice-split
		/// settings.
		/// </summary>
		public float GetTopDiameter()
		{
			switch (this.SupportStructureType)
			{
				case (SupportStructureType.SplitScaffolding):
					{
						return this.SupportLatticeSplitSetting.DiameterTop;
					}
				case (SupportStructureType.SinglePoles):
					{
						return this.SupportSingleSetting.DiameterTop;
					}
				case (SupportStructureType.Lattice):
					{
						return this.SupportLatticeSetting.DiameterTop;
					}
				case (SupportStructureType.CrossSupport):
					{
						return this.SupportCrossSettings.DiameterTop;
					}
				case (SupportStructureType.Default):
				default:
					{
						return this.SupportLatticeSplitSetting.DiameterTop;
					}
			}
		}

		/// <summary>
		/// CrossSupport reports its CrossWidth as the middle diameter. The other structures read
		/// their column or middle diameter.
		/// </summary>
		public float GetMiddleDiameter()
		{
			switch (this.SupportStructureType)
			{
				case (SupportStructureType.SplitScaffolding):
					{
						return this.SupportLatticeSplitSetting.Diameter;
					}
				case (SupportStructureType.SinglePoles):
					{
						return this.SupportSingleSetting.DiameterMiddle;
					}
				case (SupportStructureType.Lattice):
					{
						return this.SupportLatticeSetting.Diameter;
					}

				case (SupportStructureType.CrossSupport):
					{
						return this.SupportCrossSettings.CrossWidth;
					}

				case (SupportStructureType.Default):
				default:
					{
						return this.SupportLatticeSplitSetting.Diameter;
					}
			}
		}

		/// <summary>
		/// CrossSupport has no foot height and returns 0; every other type reads FootHeight from
		/// its own settings.
		/// </summary>
		public float GetFootHeight()
		{
			switch (this.SupportStructureType)
			{
				case (SupportStructureType.SplitScaffolding):
					{
						return this.SupportLatticeSplitSetting.FootHeight;
					}
				case (SupportStructureType.SinglePoles):
					{
						return this.SupportSingleSetting.FootHeight;
					}
				case (SupportStructureType.Lattice):
					{
						return this.SupportLatticeSetting.FootHeight;
					}

				case (SupportStructureType.CrossSupport):
					{
						return 0;
					}

				case (SupportStructureType.Default):
				default:
					{
						return this.SupportLatticeSplitSetting.FootHeight;
					}
			}
		}

		/// <summary>
		/// None and FeetConnector have their own texts. Every other foot type, BasePlate included,
		/// gets the same third text.
		/// </summary>
		public string GetFootTypeName()
		{
			switch (this.SupportFootType)
			{
				case (SupportFootType.None):
					{
						return LocalizedStrings.FootTypeNoneText();
					}

				case (SupportFootType.FeetConnector):
					{
						return LocalizedStrings.LocalizedText2032478475();
					}

				default:
					{
						return LocalizedStrings.LocalizedText215();
					}
			}
		}

		/// <summary>
		/// None and FeetConnector have their own icons; all other foot types show EmptyPattern.
		/// </summary>
		public SKBitmap GetFootIcon()
		{
			switch (this.SupportFootType)
			{
				case (SupportFootType.None):
					{
						return IconCache.GetIcon(typeof(CircleLineIcon), null);
					}

				case (SupportFootType.FeetConnector):
					{
						return IconCache.GetIcon(typeof(FeetConnectorIcon), null);
					}

				default:
					{
						return IconCache.GetIcon(typeof(EmptyPattern), null);
					}
			}
		}

		/// <summary>
		/// With PlaceAboveBase on, joins a localized label, a string from EncodedStringTable, and
		/// the amount formatted F1 in the current culture, so 8 prints as 8.0 followed by " mm".
		/// </summary>
		public string GetPlaceAboveBaseText()
		{
			if (PlaceAboveBase)
			{
				return LocalizedStrings.LocalizedText0442() + EncodedStringTable.LookupString(-2032513257) + PlaceAboveBaseAmount.ToString("F1") + " mm";
			}
			else
			{
				return LocalizedStrings.LocalizedText0472();
			}
		}

		/// <summary>
		/// Sizes every structure's settings except the lattice-split and feet-connector ones from a
		/// tip diameter, column diameter and foot height, always with cylinder geometry. The
		/// profile's flat geometry fields are left as they are. With the medium preset (0.8, 1.5,
		/// 1.5), the foot top is 1.5 * 3 + 1 = 5.5 and the foot bottom is 4.5.
		/// </summary>
		public void ApplyDimensions(float minDiameter, float stickDiameter, float footHeight)
		{
			float footDiameter = stickDiameter * 3 + 1;
			float stickFootRadius = stickDiameter * 3;
			float separatorTipPos = 0.1f;
			float separatorTipBeamDiameter = 0.7f;
			FSupportGeometryType cylinder = FSupportGeometryType.Cylinder;

			SupportSingleSetting.DiameterTop = minDiameter;
			SupportSingleSetting.DiameterMiddle = stickDiameter;
			// A single pole's bottom is 20% wider than its column, so 1.5 gives 1.8.
			SupportSingleSetting.DiameterBottom = 1.2f * stickDiameter;
			SupportSingleSetting.FootHeight = footHeight;
			SupportSingleSetting.DiameterFootTop = footDiameter;
			SupportSingleSetting.DiameterFootBottom = stickFootRadius;
			// The top beam is four tip diameters long, so a 0.8 tip gives 3.2.
			SupportSingleSetting.TopBeamLength = minDiameter * 4;
			SupportSingleSetting.Type = cylinder;
			// Tip depth and tip beam read DiameterTop, which must already hold minDiameter, so
			// these lines stay after it. A 0.8 tip gives 0.08 and 0.56.
			SupportSingleSetting.TipContactDepth = separatorTipPos * SupportSingleSetting.DiameterTop;
			SupportSingleSetting.TipBeamDiameter = separatorTipBeamDiameter * SupportSingleSetting.DiameterTop;

			SupportBasicSettings.DiameterTop = minDiameter;
			SupportBasicSettings.DiameterBottom = 1.2f * stickDiameter;
			SupportBasicSettings.FootHeight = footHeight;
			SupportBasicSettings.DiameterFootTop = footDiameter;
			SupportBasicSettings.DiameterFootBottom = stickFootRadius;
			SupportBasicSettings.Type = cylinder;
			// These read SupportSingleSetting.DiameterTop, so they depend on the single-pole block
			// above running first.
			SupportBasicSettings.TipContactDepth = separatorTipPos * SupportSingleSetting.DiameterTop;
			SupportBasicSettings.TipBeamDiameter = separatorTipBeamDiameter * SupportSingleSetting.DiameterTop;

			SupportLatticeSetting.DiameterTop = minDiameter;
			SupportLatticeSetting.Diameter = stickDiameter;
			SupportLatticeSetting.FootHeight = footHeight;
			SupportLatticeSetting.DiameterFootTop = footDiameter;
			SupportLatticeSetting.DiameterFootBottom = stickFootRadius;
			// Lattice grid spacing is 3.6 column diameters on each axis, so a 1.5 column gives
			// 5.4.
			SupportLatticeSetting.GridSizeX = (0.6f * stickDiameter) * 3 * 2;
			SupportLatticeSetting.GridSizeY = (0.6f * stickDiameter) * 3 * 2;
			SupportLatticeSetting.GridSizeZ = (0.6f * stickDiameter) * 3 * 2;
			SupportLatticeSetting.Type = cylinder;
			SupportLatticeSetting.TipContactDepth = separatorTipPos * SupportLatticeSetting.DiameterTop;
			SupportLatticeSetting.TipBeamDiameter = separatorTipBeamDiameter * SupportLatticeSetting.DiameterTop;

			SupportTreeSetting.DiameterObject = minDiameter;
			SupportTreeSetting.DiameterJunction = stickDiameter;
			SupportTreeSetting.DiameterJunction2 = 1.5f * stickDiameter;
			SupportTreeSetting.DiameterBottom = 2 * stickDiameter;
			SupportTreeSetting.FootHeight = footHeight;
			SupportTreeSetting.DiameterFootTop = footDiameter;
			SupportTreeSetting.DiameterFootBottom = stickFootRadius;
			// Tree spacing for a 1.5 column is 1.2 * 1.5 * 6 = 10.8 to the object and 1.2 * 1.5 *
			// 4.5 = 8.1 between junctions.
			SupportTreeSetting.DistanceObject = (1.2f * stickDiameter) * 3 * 2;
			SupportTreeSetting.DistanceJunction = (1.2f * stickDiameter) * 3 * 1.5f;
			SupportTreeSetting.Type = cylinder;
			SupportTreeSetting.TipContactDepth = separatorTipPos * SupportTreeSetting.DiameterObject;
			SupportTreeSetting.TipBeamDiameter = separatorTipBeamDiameter * SupportTreeSetting.DiameterObject;

			SupportInternalSetting.DiameterTop = minDiameter;
			SupportInternalSetting.DiameterMiddle = stickDiameter;
			// Internal supports use the tip diameter at both ends, so the foot beam matches the
			// tip beam.
			SupportInternalSetting.DiameterBottom = minDiameter;
			SupportInternalSetting.Type = cylinder;
			SupportInternalSetting.TipContactDepth = separatorTipPos * SupportInternalSetting.DiameterTop;
			SupportInternalSetting.TipBeamDiameter = separatorTipBeamDiameter * SupportInternalSetting.DiameterTop;
			SupportInternalSetting.TipFootBeamDiameter = separatorTipBeamDiameter * SupportInternalSetting.DiameterBottom;

			SupportInternalPropSettings.DiameterTop = minDiameter;
			SupportInternalPropSettings.Type = cylinder;
			// Prop tip values come from SupportInternalSetting.DiameterTop, which is set just
			// above.
			SupportInternalPropSettings.TipContactDepth = separatorTipPos * SupportInternalSetting.DiameterTop;
			SupportInternalPropSettings.TipBeamDiameter = separatorTipBeamDiameter * SupportInternalSetting.DiameterTop;

			SupportInternalTreeSetting.DiameterTop = minDiameter;
			SupportInternalTreeSetting.DiameterMiddle = stickDiameter;
			// The internal tree's bottom is 1.5 tip diameters, so a 0.8 tip gives 1.2 and a foot
			// beam of 0.84.
			SupportInternalTreeSetting.DiameterBottom = minDiameter * 1.5f;
			SupportInternalTreeSetting.Type = cylinder;
			SupportInternalTreeSetting.TipContactDepth = separatorTipPos * SupportInternalTreeSetting.DiameterTop;
			SupportInternalTreeSetting.TipBeamDiameter = separatorTipBeamDiameter * SupportInternalTreeSetting.DiameterTop;
			SupportInternalTreeSetting.TipFootBeamDiameter = separatorTipBeamDiameter * SupportInternalTreeSetting.DiameterBottom;

			// The base plate is two foot heights tall and offset by one. Its holes match the foot
			// bottom diameter, which is 4.5 for a 1.5 column.
			SupportBasePlateSetting.Height = footHeight * 2;
			SupportBasePlateSetting.Offset = footHeight;
			SupportBasePlateSetting.AddHoles = true;
			SupportBasePlateSetting.Hollow = true;
			SupportBasePlateSetting.Type = BasePlateType.Contour_Beta;
			SupportBasePlateSetting.AddText = true;
			SupportBasePlateSetting.HoleDiameter = stickFootRadius;

			SupportBaseConnectorSetting.Height = footHeight * 2;
			// The connector is four column diameters wide, so 1.5 gives 6.
			SupportBaseConnectorSetting.Width = stickDiameter * 4;
			SupportBaseConnectorSetting.Offset = footHeight;
			SupportBaseConnectorSetting.Hollow = true;

			DrainageHoleSettings.DiameterInside = stickDiameter * 3;
			DrainageHoleSettings.DiameterOutside = stickDiameter * 3;

			// The cross settings are replaced by a fresh default object rather than sized, so any
			// earlier cross settings are discarded.
			SupportCrossSettings = new FSupportCrossSettings()
			{
			};

			SupportLargeLatticeSettings.DiameterTop = minDiameter;
			SupportLargeLatticeSettings.ColumnThickness = stickDiameter;
			SupportLargeLatticeSettings.FootHeight = footHeight;
			SupportLargeLatticeSettings.DiameterFootTop = footDiameter;
			SupportLargeLatticeSettings.DiameterFootBottom = stickFootRadius;
			// Uses minDiameter like the other tip sizes, so a tip of 0.8 gives 0.56.
			SupportLargeLatticeSettings.TipBeamDiameter = minDiameter * separatorTipBeamDiameter;
			SupportLargeLatticeSettings.TipContactDepth = separatorTipPos * minDiameter;
		}

		/// <summary>Same as RenderPreview (the name some callers use).</summary>
		public SKBitmap RenderImage(int size, bool sizeBadge)
		{
			return RenderPreview(size, sizeBadge);
		}

		/// <summary>
		/// Does the same sizing as ApplyDimensions, with a, d and fh as tip, column and foot
		/// height, but takes the geometry type from st. It also writes the profile's flat fields,
		/// which MigrateSettings would copy into the lattice-split settings for a version-1
		/// profile.
		/// </summary>
		public void ApplyGeometry(float a, float d, float fh, FSupportGeometryType st)
		{
			// The foot bottom is 3 column diameters and the foot top adds 1, so d 1.5 gives 4.5
			// and 5.5.
			float fdt = d * 3 + 1.0f;
			float fdb = d * 3 + 0.0f;
			float cdo = 0.1f;
			float btf = 0.7f;

			SupportSingleSetting.DiameterTop = a;
			SupportSingleSetting.DiameterMiddle = d;
			SupportSingleSetting.DiameterBottom = d * 1.2f;
			SupportSingleSetting.FootHeight = fh;
			SupportSingleSetting.DiameterFootTop = fdt;
			SupportSingleSetting.DiameterFootBottom = fdb;
			SupportSingleSetting.TopBeamLength = a * 4.0f;
			SupportSingleSetting.Type = st;
			SupportSingleSetting.TipContactDepth = cdo * SupportSingleSetting.DiameterTop;
			SupportSingleSetting.TipBeamDiameter = btf * SupportSingleSetting.DiameterTop;

			SupportBasicSettings.DiameterTop = a;
			SupportBasicSettings.DiameterBottom = d * 1.2f;
			SupportBasicSettings.FootHeight = fh;
			SupportBasicSettings.DiameterFootTop = fdt;
			SupportBasicSettings.DiameterFootBottom = fdb;
			SupportBasicSettings.Type = st;
			SupportBasicSettings.TipContactDepth = cdo * SupportSingleSetting.DiameterTop;
			SupportBasicSettings.TipBeamDiameter = btf * SupportSingleSetting.DiameterTop;

			SupportLatticeSetting.DiameterTop = a;
			SupportLatticeSetting.Diameter = d;
			SupportLatticeSetting.FootHeight = fh;
			SupportLatticeSetting.DiameterFootTop = fdt;
			SupportLatticeSetting.DiameterFootBottom = fdb;
			SupportLatticeSetting.GridSizeX = 0.6f * d * 3 * 2;
			SupportLatticeSetting.GridSizeY = 0.6f * d * 3 * 2;
			SupportLatticeSetting.GridSizeZ = 0.6f * d * 3 * 2;
			SupportLatticeSetting.Type = st;
			SupportLatticeSetting.TipContactDepth = cdo * SupportLatticeSetting.DiameterTop;
			SupportLatticeSetting.TipBeamDiameter = btf * SupportLatticeSetting.DiameterTop;

			SupportTreeSetting.DiameterObject = a;
			SupportTreeSetting.DiameterJunction = d;
			SupportTreeSetting.DiameterJunction2 = d * 1.5f;
			SupportTreeSetting.DiameterBottom = d * 2f;
			SupportTreeSetting.FootHeight = fh * 1.0f;
			SupportTreeSetting.DiameterFootTop = fdt;
			SupportTreeSetting.DiameterFootBottom = fdb;
			SupportTreeSetting.DistanceObject = 1.2f * d * 3 * 2;
			SupportTreeSetting.DistanceJunction = 1.2f * d * 3 * 1.5f;
			SupportTreeSetting.Type = st;
			SupportTreeSetting.TipContactDepth = cdo * SupportTreeSetting.DiameterObject;
			SupportTreeSetting.TipBeamDiameter = btf * SupportTreeSetting.DiameterObject;

			SupportInternalSetting.DiameterTop = a;
			SupportInternalSetting.DiameterMiddle = d;
			SupportInternalSetting.DiameterBottom = a;
			SupportInternalSetting.Type = st;
			SupportInternalSetting.TipContactDepth = cdo * SupportInternalSetting.DiameterTop;
			SupportInternalSetting.TipBeamDiameter = btf * SupportInternalSetting.DiameterTop;
			SupportInternalSetting.TipFootBeamDiameter = btf * SupportInternalSetting.DiameterBottom;

			// Prop tip values read SupportInternalSetting.DiameterTop, so the internal block above
			// must run first.
			SupportInternalPropSettings.DiameterTop = a;
			SupportInternalPropSettings.Type = st;
			SupportInternalPropSettings.TipContactDepth = cdo * SupportInternalSetting.DiameterTop;
			SupportInternalPropSettings.TipBeamDiameter = btf * SupportInternalSetting.DiameterTop;

			SupportInternalTreeSetting.DiameterTop = a;
			SupportInternalTreeSetting.DiameterMiddle = d;
			SupportInternalTreeSetting.DiameterBottom = a * 1.5f;
			SupportInternalTreeSetting.Type = st;
			SupportInternalTreeSetting.TipContactDepth = cdo * SupportInternalTreeSetting.DiameterTop;
			SupportInternalTreeSetting.TipBeamDiameter = btf * SupportInternalTreeSetting.DiameterTop;
			SupportInternalTreeSetting.TipFootBeamDiameter = btf * SupportInternalTreeSetting.DiameterBottom;

			SupportBasePlateSetting.Height = 2 * fh;
			SupportBasePlateSetting.Offset = fh;
			SupportBasePlateSetting.AddHoles = true;
			SupportBasePlateSetting.Hollow = true;
			SupportBasePlateSetting.Type = BasePlateType.Contour_Beta;
			SupportBasePlateSetting.AddText = true;
			// Hole diameter follows the foot bottom, 3 * d.
			SupportBasePlateSetting.HoleDiameter = fdb;

			SupportBaseConnectorSetting.Height = 2 * fh;
			SupportBaseConnectorSetting.Width = 4 * d;
			SupportBaseConnectorSetting.Offset = fh;
			SupportBaseConnectorSetting.Hollow = true;

			DrainageHoleSettings.DiameterInside = 3 * d;
			DrainageHoleSettings.DiameterOutside = 3 * d;

			TipDiameter = a;
			Diameter = d;
			FootHeight = fh;
			FootDiameterTop = fdt;
			FootDiameterBottom = fdb;
			// The flat top beam follows a different rule from the single-pole beam above: for d
			// 1.5 it is 3 + 3 = 6, while SupportSingleSetting gets 4 * a.
			TopBeamLength = 3 + d * 2;
			// 1.1 replaces the field's initial 1.2.
			TopBeamJointMultiplier = 1.1f;
			// Reads TipDiameter, which was just set to a, so it equals a * 0.7. The large-lattice
			// tip beam below relies on the same order.
			TipBeamDiameter = TipDiameter * btf;
			TipContactDepth = cdo * a;

			// The cross settings are reset to a fresh default object, as in ApplyDimensions.
			SupportCrossSettings = new FSupportCrossSettings();

			SupportLargeLatticeSettings.DiameterTop = a;
			SupportLargeLatticeSettings.ColumnThickness = d;
			SupportLargeLatticeSettings.FootHeight = fh;
			SupportLargeLatticeSettings.DiameterFootTop = fdt;
			SupportLargeLatticeSettings.DiameterFootBottom = fdb;
			SupportLargeLatticeSettings.TipBeamDiameter = TipDiameter * btf;
			SupportLargeLatticeSettings.TipContactDepth = cdo * a;
		}


		// Presets in the other copy's form (Point3F: stick diameter, tip diameter, foot height).
		/// <summary>
		/// Components are (column diameter, tip diameter, foot height) as consumed by
		/// ApplyGeometry.
		/// </summary>
		public static Point3F CreateSmallPreset()
		{
			// Same numbers as CreateExtraFinePreset.
			return new Point3F(0.6f, 0.2f, 0.6f);
		}

		/// <summary>
		/// Same numbers as CreateMediumPreset, which the machine constructor applies.
		/// </summary>
		public static Point3F CreateStandardPreset()
		{
			return new Point3F(1.5f, 0.8f, 1.5f);
		}

		/// <summary>
		/// Same numbers as CreateCoarsePreset.
		/// </summary>
		public static Point3F CreateLargePreset()
		{
			return new Point3F(2.0f, 1.0f, 1.6f);
		}

		/// <summary>
		/// Same numbers as CreateExtraCoarsePreset.
		/// </summary>
		public static Point3F CreateXLargePreset()
		{
			return new Point3F(2.5f, 1.2f, 2.0f);
		}


		/// <summary>
		/// Coordinate3 presets, which the machine constructor reads as X column diameter, Y tip
		/// diameter and Z foot height. CreateFinePreset has no Point3F twin.
		/// </summary>
		public static Coordinate3 CreateExtraFinePreset()
		{
			return new Coordinate3(0.6f, 0.2f, 0.6f);
		}
		public static Coordinate3 CreateFinePreset()
		{
			return new Coordinate3(1.0f, 0.5f, 1.0f);
		}
		public static Coordinate3 CreateMediumPreset()
		{
			return new Coordinate3(1.5f, 0.8f, 1.5f);
		}
		public static Coordinate3 CreateCoarsePreset()
		{
			return new Coordinate3(2f, 1.0f, 1.6f);
		}
		public static Coordinate3 CreateExtraCoarsePreset()
		{
			return new Coordinate3(2.5f, 1.2f, 2f);
		}

		/// <summary>
		/// Replaces each character the platform forbids in file names with '-', so "A/B" becomes
		/// "A-B". The set of invalid characters differs by platform, and a null SName throws on the
		/// first Replace.
		/// </summary>
		public string GetSafeFileName()
		{
			var name = this.SName;

			foreach (var c in System.IO.Path.GetInvalidFileNameChars())
			{
				name = name.Replace(c, '-');
			}
			return name;
		}

		/// <summary>
		/// Speichert EventHandler SupportProfil auf Festplatte
		/// </summary>
		/// <param name="filename">Dateiname</param>
		public string SaveToFile(string filename)
		{
			// FileMode.Create makes the file or truncates an existing one. The stream is closed
			// before the path is returned unchanged.
			using (FileStream sw = new FileStream(filename, FileMode.Create))
			{
				this.WriteXml(sw);
			}

			return filename;
		}

		/// <summary>
		/// Serializes this profile to the caller's stream with the helper's writer settings.
		/// Disposing the XmlWriter at the end of the using flushes pending output into the stream.
		/// </summary>
		public void WriteXml(Stream a)
		{
			// XmlSerializer writes public fields and public read/write properties, so Version and
			// every settings object are saved, and the P-prefixed fields are saved through their
			// properties.
			XmlSerializer serialiser = new XmlSerializer(typeof(SupportProfile));
			XmlWriterSettings settings = XmlAndTextHelper.CreateWriterSettings();

			using (XmlWriter writer = XmlWriter.Create(a, settings))
			{
				serialiser.Serialize(writer, this);
			}
		}
	}
}

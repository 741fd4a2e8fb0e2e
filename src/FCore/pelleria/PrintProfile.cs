/*
 * Holds one machine's print profile: layer thickness, exposure and lift timing, SLA path settings,
 * geometry and pixel corrections, custom values and rights. It turns these settings into
 * expression variables, filled-in templates, short summary lines, print-time estimates, an XML
 * file and preview bitmaps. The Machine constructor fills in defaults and uses SyncCustomValues to
 * build one custom-value entry per machine custom value. CloneForMachine uses the same sync to
 * move those entries to another machine. The parameterless constructor is the one XmlSerializer
 * needs, both for WriteXml and for reading files back. LayerMode picks the layer planner and the
 * layer source, and changes how the preview is drawn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using SkiaSharp;

namespace FCore.pelleria
{
    #region PrintProfile

    [Serializable]
    [LocalizedName("PrintProfiles")]
    public sealed partial class PrintProfile : IExtraVariableProvider, IThumbnailProvider
    {
        /// <summary>
        /// Backing fields for the plain properties below, which add no logic of their own. Only the
        /// fields with initializers start with a non-zero value when the parameterless constructor
        /// runs, and these are the values a deserialized profile keeps when its XML has no element
        /// for them.
        /// </summary>
        private bool _default;
        private Guid _id;
        private Guid _machineid;
        private string _name;
        private string _uniquekey;
        private FPrintProfileType _type;
        private string _badge;
        private string _badgebgcolor;
        private string _badgetextcolor;
        /// <summary>
        /// Nullable, so the lack of a preferred support profile is stored as null rather than as a
        /// Guid value.
        /// </summary>
        private Guid? _supportprofilepreferred;
        private string _supportprofileuniquekeypreferred;
        private bool _archived;
        private bool _locked;
        /// <summary>
        /// When this flag is false, the three summary methods return a masked list instead of real
        /// values, and RenderLayerPreview draws an extra icon in the top-left corner.
        /// </summary>
        private bool _canEdit;
        private bool _canCopy;
        private bool _canExport;
        private bool _canDeleted;
        /// <summary>
        /// Cost and density both default to figures set in the Machine constructor (50 and 1). Cost
        /// is formatted with its own format string in FormatTemplate.
        /// </summary>
        private float _cost;
        private float _density;
        private string _costCurrency;
        private string _priceFormula;
        private bool _overridePrice;
        private string _color;
        /// <summary>
        /// Layer thickness is in microns: GetLayerThicknessMm, GetExtraVariables and FormatTemplate
        /// divide it by 1000, so 50 becomes 0.05 mm.
        /// </summary>
        private float _layerThickness;
        /// <summary>
        /// Bounds for adaptive layer thickness, in the same unit as _layerThickness.
        /// RenderLayerPreview prints them, min above max, when LayerMode is AdaptiveOnSurfaceAngle.
        /// </summary>
        private float _adaptiveLayerThicknessMin = 10f;
        private float _adaptiveLayerThicknessMax = 100f;
        private string _exposureTimeFormula = string.Empty;
        private string _layerThicknessFormula = string.Empty;
        /// <summary>
        /// Selects the layer planner (GetLayerCalculator), the layer source (CreateLayerModel) and
        /// the text and side strip drawn by RenderLayerPreview.
        /// </summary>
        private FLayerMode _layerMode;
        private string _layerThicknessData;
        private bool _adaptiveLayerThicknessSkipBottomLayers = true;
        /// <summary>
        /// Exposure bounds in milliseconds for adaptive layers, with linear interpolation chosen by
        /// default.
        /// </summary>
        private int _adaptiveLayerExposureMin = 2000;
        private int _adaptiveLayerExposureMax = 6000;
        private AdaptiveLayerExposureType _adaptiveLayerExposureType = AdaptiveLayerExposureType.Linear;
        /// <summary>
        /// Exposure, off and rest times are in milliseconds: GetExtraVariables and FormatTemplate
        /// divide them by 1000 to give seconds, and the time estimates add them directly to
        /// millisecond totals.
        /// </summary>
        private int _exposureTime;
        private int _exposureTimeBottom;
        private int _exposureNrOfBottomLayers;
        private int _exposureOffTimeBetweenLayers;
        private int _exposureOffTimeBetweenLayersBottom;
        private int _restTimeBeforeLift;
        private int _restTimeBeforeLiftBottom;
        private int _restTimeAfterLift;
        private int _restTimeAfterLiftBottom;
        /// <summary>
        /// Milliseconds per layer. EstimatePrintSeconds multiplies it by the layer count when the
        /// override flag is set or the machine is not DLP.
        /// </summary>
        private int _averageLayerTime;
        private int _transitionlayers;
        private bool _averageLayerTimeAsOverridePrintTime;
        private bool _twoStageLifting;
        /// <summary>
        /// Lift distances and speeds. The estimates convert distance/speed to milliseconds with a
        /// factor of 60000, so the speeds are read as distance per minute.
        /// </summary>
        private float _zLiftDistance;
        private float _zLiftDistanceFast;
        private float _zLiftDistanceRetractSlow;
        private float _zLiftDistanceRetractFast;
        private float _zLiftDistanceBottom;
        private float _zLiftDistanceFastBottom;
        private float _zLiftDistanceRetractSlowBottom;
        private float _zLiftDistanceRetractFastBottom;
        private float _zLiftSpeed;
        private float _zLiftSpeedFast;
        private float _zLiftSpeedBottom;
        private float _zLiftSpeedFastBottom;
        private float _zLiftSpeedRetract;
        private float _zLiftSpeedRetractFast;
        private float _zLiftSpeedRetractBottom;
        private float _zLiftSpeedRetractFastBottom;
        /// <summary>
        /// Pixel dimming settings. They are only stored here and shown in FormatTemplate and
        /// GetPixelCorrectionLines.
        /// </summary>
        private float _pixelDimmingWallThickness;
        private int _pixelDimmingSkipBottomLayers;
        private float _pixelDimmingPct;
        private bool _pixelDimmingUseGrid;
        /// <summary>
        /// XY compensation values in the same length unit as the machine's pixel size.
        /// GetXYCompensationPixels and GetXYCompensationBottomPixels divide by that size.
        /// </summary>
        private float _xycompensation;
        private float _xycompensationbottom;
        private bool _xycompensationuseinside;
        private float _xycompensationinside;
        private float _xycompensationbottominside;
        private bool _xycompensationtransitionLayers;
        private bool _xycompensationSkipSupports;
        private string _xycompensationFormula = string.Empty;
        /// <summary>
        /// GetAntiAliasingSamples, GetAntiAliasingLabel and RenderAntiAliasingSample map this enum
        /// to a sample count, a label and a sample image.
        /// </summary>
        private AntiAliasing _antialiasing;
        private bool _antialiasing3d;
        private float _curveReductionEpsilon;
        private string _nonLinearGrayScaleFilter;
        private bool _nonLinearGrayScaleFilterActive;
        private string _nonLinearGrayScaleFilterFormula;
        /// <summary>
        /// SLA laser path settings. They show up in the SLA branch of GetExposureSummaryLines and
        /// in FormatTemplate.
        /// </summary>
        private float _slaSpotSize;
        private float _slaInnerWallLineWidth;
        private float _slaWallThickness;
        private bool _slaOutputOriginalMeshContour;
        private bool _slaUseCustomOffsets;
        private string _slaCustomOffsets;
        private string _slaCustomOffsetsSupports;
        private bool _slaSkipSupports;
        private float _slaWallOverlap;
        private bool _slaCornerSmoothing;
        private bool _slaHatchSmoothing;
        private bool _slaInfill;
        private float _slaInfillPct;
        private float _slaInfillPctTopBottomSkin;
        private float _slaSpeedBottom;
        private float _slaSpeedNormal;
        /// <summary>
        /// The adaptive SLA speed defaults are 120 for min and 40 for max. The Machine constructor
        /// assigns the same two values again.
        /// </summary>
        private float _slaSpeedAdaptiveLayersMin = 120f;
        private float _slaSpeedAdaptiveLayersMax = 40f;
        private float _slaSpeedTravel;
        private int _slaNrOfBottomLayers;
        private bool _slaRandomNextPoint;
        private bool _slaWallsStartFromInside;
        /// <summary>
        /// Shrinkage scale factors, where 1 means no change on that axis. The constructor sets all
        /// three to 1 and leaves the correction switched off.
        /// </summary>
        private bool _shrinkageScaleCorrection;
        private float _shrinkageScaleX;
        private float _shrinkageScaleY;
        private float _shrinkageScaleZ;
        /// <summary>
        /// Z-bleed defaults: the bottom-vertex margin starts at 0.001, the max Z normal at -0.01
        /// and the min surface at 1.
        /// </summary>
        private float _zBleedCorrection;
        private bool _zBleedIgnoreBottom;
        private float _zBleedBottomVerticesMargin = 0.001f;
        private float _zBleedMaxZNormal = -0.01F;
        private float _zBleedMinSurface = 1;
        /// <summary>
        /// Five key/value pairs. FormatTemplate substitutes a pair only when its key is non-empty.
        /// </summary>
        private string _customSetting1Key;
        private float _customSetting1;
        private string _customSetting2Key;
        private float _customSetting2;
        private string _customSetting3Key;
        private float _customSetting3;
        private string _customSetting4Key;
        private float _customSetting4;
        private string _customSetting5Key;
        private float _customSetting5;
        /// <summary>
        /// Exposure-calculation inputs, exposed as ExposureCriticalDose, ExposurePenetrationDepth,
        /// ExposureOverCurePercentage and ExposureEnergyMachine. The Machine constructor sets them
        /// to 230, 80, 0 and 10.
        /// </summary>
        private float _xxexposurecriticaldose;
        private float _xxexposurepenetrationdepth;
        private float _xxexposureovercurepercentage;
        private float _xxexposureenergymachine;
        private bool _xxfilterwaxsupport;
        private int _xxfilterwaxsupportcocoonsizepixels;
        /// <summary>
        /// Interlace and inkjet settings. They are only stored in this class.
        /// </summary>
        private int _interlaceFactor;
        private float _inkjetSupportScaleFactor;
        private int _inkjetDiamondWallWidthPx;
        private int _inkjetDiamondWallSpacingPx;

        private int _rightsGeneralProperties;
        private int _rightsLayerThickness;
        private int _rightsOtherPrintParameters;
        private int _rightsDlp;
        private int _rightsSla;
        private int _rightsZBleedCorrection;
        private int _rightsShrinkageCorrection;
        private int _rightsAntiAliasing;
        private int _rightsXYCorrection;
        private int _rightsCurveReduction;
        private int _rightsPixelDimming;
        private int _rightsAntiAliasing3d;
        private int _rightsNonLinearFilter;
        private int _rightsCustomSettings;

        /// <summary>
        /// Builds a new profile for machine m with a new id, full edit/copy/export/delete
        /// permissions and a full set of default settings.
        /// </summary>
        public PrintProfile(Machine m)
        {
            // The property initializer has already created a list. A fresh list here means
            // SyncCustomValues starts from empty, so it only runs its second pass and adds one
            // entry per machine custom value, holding that value's default.
            customvalues = new List<PrintProfileCustomValues>();

            SyncCustomValues(m);

            // The default name and currency come from the string table, and the profile is tied to
            // m through its Id.
            PName = EncodedStringTable.LookupString(-2032643772);
            PMachineId = m.Id;
            PId = Guid.NewGuid();
            PCanEdit = true;
            PCanExport = true;
            PCanDelete = true;
            PCanCopy = true;
            // With these defaults (50 µm, 4000 ms normal and 10000 ms bottom exposure, 3 bottom
            // layers), EstimatePrintSeconds on a DLP machine counts 17000 ms per normal layer and
            // 23000 ms per bottom layer.
            LayerThickness = 50;
            Cost = 50;
            Density = 1;
            CostCurrency = EncodedStringTable.LookupString(-2032643756);
            ExposureTime = 4000;
            ExposureNrOfBottomLayers = 3;
            ExposureOffTimeBetweenLayers = 1000;
            ExposureOffTimeBetweenLayersBottom = 1000;
            ExposureTimeBottom = 10000;
            AverageLayerTime = 14000;
            // A speed of 50 per minute over a 5 mm lift gives 5 / 50 × 60000 = 6000 ms for each
            // lift or retract move in the estimates.
            ZLiftSpeed = 50;
            ZLiftSpeedBottom = 50;
            ZLiftSpeedRetract = 50;
            ZLiftSpeedRetractBottom = 50;
            ZLiftDistance = 5;
            ZLiftDistanceBottom = 5;
            PixelDimmingWallThickness = 0.2f;
            PixelDimmingSkipBottomLayers = 3;
            PixelDimmingPct = 0;
            XYCompensation = 0;
            ZBleedCorrection = 0;
            // Four-sample anti-aliasing: GetAntiAliasingSamples returns 4 for this value.
            AntiAliasing = AntiAliasing.four;
            ShrinkageScaleCorrection = false;
            ShrinkageScaleX = 1;
            ShrinkageScaleY = 1;
            ShrinkageScaleZ = 1;
            CurveReductionEpsilon = 0.005f;
            SLASpotSize = 0.067f;
            SLAWallThickness = 0.469f;
            SLAInfillPct = 70;
            SLAWallOverlap = 0.022f;
            SLAInfillPctTopBottomSkin = 100;
            SLACornerSmoothing = false;
            SLAHatchSmoothing = false;
            SLANrOfBottomLayers = 2;
            SLASpeedBottom = 5;
            SLASpeedNormal = 85;
            SLASpeedTravel = 120;
            SLASpeedAdaptiveLayersMin = 120;
            SLASpeedAdaptiveLayersMax = 40;
            ExposureCriticalDose = 230;
            ExposurePenetrationDepth = 80;
            ExposureOverCurePercentage = 0;
            ExposureEnergyMachine = 10;

            // Rights are copied from the machine after the setting defaults are in place; the
            // colour is assigned last.
            PrintProfileRules.CopyRightsFromMachine(this, m);

            Color = EncodedStringTable.LookupString(-2032643666);
        }

        /// <summary>
        /// Parameterless constructor used by XmlSerializer. Any element present in the XML
        /// overwrites these two values, so they only remain for files that lack them. customvalues
        /// starts as an empty list from its initializer.
        /// </summary>
        public PrintProfile()
        {
            ExposureOffTimeBetweenLayersBottom = 1000;
            ZLiftDistanceBottom = 5;
        }

        /// <summary>
        /// The IProfileManager that plans layers for the current mode (the other copy's layer
        /// source family). Any mode not listed uses SliceBuilder.
        /// </summary>
        public IProfileManager GetLayerCalculator()
        {
            // Each call creates a new instance and nothing is cached, so callers never share
            // planner state.
            if (this.LayerMode == FLayerMode.AdaptiveOnSurfaceAngle) return new AdaptiveLayerSlicer();
            if (this.LayerMode == FLayerMode.Formula) return new LayerPlanner();
            if (this.LayerMode == FLayerMode.DataTable) return new DataTableLayerSlicer();

            return new SliceBuilder();
        }

        /// <summary>Same as GetLayerOffsets (the name some callers use); the arguments are in the same order.</summary>
        public static List<float> BuildOffsetList(float totalwidthmm, float startoffset, float widthmm, bool useCustomFeatures, string customstr)
        {
            return GetLayerOffsets(totalwidthmm, startoffset, widthmm, useCustomFeatures, customstr);
        }

        /// <summary>Same as EstimateTotalTime (the name some callers use), in milliseconds.</summary>
        public int EstimateTotalTimeMs(int nrOfLayers)
        {
            return EstimateTotalTime(nrOfLayers);
        }

        /// <summary>Same as GetBottomLayerCount (the name some callers use).</summary>
        public int GetNrOfBottomLayers(MachineType mt)
        {
            return GetBottomLayerCount(mt);
        }

        /// <summary>Same as GetBackgroundColor: the profile colour parsed from Color.</summary>
        public SKColor GetSkColor()
        {
            return GetBackgroundColor();
        }

        /// <summary>
        /// Uses the same four-way switch on LayerMode as GetLayerCalculator but returns an
        /// ILayerSource, with SupportRebuilder for any other mode. When a mode is added, both
        /// switches need the new case to stay paired.
        /// </summary>
        internal ILayerSource CreateLayerModel()
        {
            if (LayerMode == FLayerMode.AdaptiveOnSurfaceAngle)
                return new LayerSource();
            else if (LayerMode == FLayerMode.Formula)
                return new FormulaLayerSource();
            else if (LayerMode == FLayerMode.DataTable)
                return new LayerThicknessCache();
            else 
                return new SupportRebuilder();
        }

        /// <summary>
        /// Builds the variables exposed to formulas: fixed timing and thickness values, then one
        /// variable per machine custom value that this profile holds a usable value for, then two
        /// text variables describing the secondary profile.
        /// </summary>
        public List<Expression> GetExtraVariables()
        {
            List<Expression> result = new List<Expression>();

            result.Add(new IntSettingItem(EncodedStringTable.LookupString(-2032643652), ExposureNrOfBottomLayers));
            // Milliseconds become seconds here: ExposureTimeBottom 10000 gives 10.0 and
            // ExposureTime 4000 gives 4.0.
            result.Add(new FloatItem(EncodedStringTable.LookupString(-2032643662), ((float)ExposureTimeBottom)/(float)1000));
            result.Add(new FloatItem(EncodedStringTable.LookupString(-2032643690), ((float)ExposureTime) / (float)1000));
            result.Add(new FloatItem(EncodedStringTable.LookupString(-2032643588), ((float)ExposureOffTimeBetweenLayersBottom) / (float)1000));
            result.Add(new FloatItem(EncodedStringTable.LookupString(-2032643632), ((float)ExposureOffTimeBetweenLayers) / (float)1000));
            result.Add(new FloatItem(EncodedStringTable.LookupString(-2032644082), ((float)AverageLayerTime) / (float)1000));
            // Microns become millimetres: LayerThickness 50 gives 0.05.
            result.Add(new FloatItem(EncodedStringTable.LookupString(-2032644080), ((float)LayerThickness) / (float)1000));

            // The machine is found in the global settings by PMachineId. If no machine matches, no
            // custom variables are added, but the secondary-profile entries below are still added.
            Machine? targetm = SceneState.GetSettings().Machines2.FirstOrDefault(a => a.Id.Equals(this.PMachineId));

            if (targetm != null)
            {
                foreach (MachineCustomValues ms in targetm.customvalues)
                {
                    // An entry is found by custom-value id first, and by variable name only when
                    // the id does not match. This is the same order SyncCustomValues uses.
                    PrintProfileCustomValues? pc = customvalues.FirstOrDefault(a => a.PVCustomValueId.Equals(ms.Id));
                    
                    if(pc == null)
                        pc = customvalues.FirstOrDefault(a => a.PVVariableName != null && a.PVVariableName.Equals(ms.VVariableName));

                    if (pc != null)
                    {
                        if (ms.GetValueType() == CustomValueType.Number)
                        {
                            // With zero decimals the stored text is parsed as an int that may
                            // contain a decimal point. "12" and "12.0" give 12, while "12.5", "-3"
                            // or text with spaces fail to parse, and that variable is left out.
                            if (ms.VDecimals == 0)
                            {
                                int m = -1;
                                if (int.TryParse(pc.PVValue, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out m))
                                    result.Add(new IntSettingItem(ms.VVariableName, m));
                            }
                            else
                            {
                                // Invariant culture with AllowDecimalPoint only: "0.25" parses,
                                // but "0,25" or a value with a sign fails, and the variable is
                                // left out.
                                float m = -1;
                                if (float.TryParse(pc.PVValue, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out m))
                                    result.Add(new FloatItem(ms.VVariableName, m));
                            }
                        }
                        else if (ms.GetValueType() == CustomValueType.Text)
                        {
                            // Text values are passed unchanged, including null or empty.
                            result.Add(new TextParameter2(ms.VVariableName, pc.PVValue));
                        }
                    }
                }
            }

            // Both secondary-profile variables are always added, empty when there is no secondary
            // profile. Formulas can therefore name them in every case, and the shape matches
            // DefaultSettingsList.
            if (SceneState.SecondaryPrintProfile != null)
            {
                result.Add(new TextParameter2(EncodedStringTable.LookupString(-2032643969), SceneState.SecondaryPrintProfile.PName));
                result.Add(new TextParameter2(EncodedStringTable.LookupString(-2032644020), SceneState.SecondaryPrintProfile.PUniqueKey));
            }
            else
            {
                result.Add(new TextParameter2(EncodedStringTable.LookupString(-2032643969), string.Empty));
                result.Add(new TextParameter2(EncodedStringTable.LookupString(-2032644020), string.Empty));
            }

            return result;
        }

        /// <summary>
        /// Gives the same two secondary-profile variable names as the end of GetExtraVariables,
        /// with empty values, for use when no profile is available.
        /// </summary>
        public static List<Expression> DefaultSettingsList()
        {
            return new List<Expression>()
            {
                new TextParameter2(EncodedStringTable.LookupString(-2032643969), string.Empty),
                new TextParameter2(EncodedStringTable.LookupString(-2032644020), string.Empty)
            };
        }

        /// <summary>
        /// After SyncCustomValues this list holds one entry per custom value of the synced machine,
        /// each holding the machine's id and variable name. Entries that could not be matched have
        /// been dropped.
        /// </summary>
        public List<PrintProfileCustomValues> customvalues { get; set; } = new List<PrintProfileCustomValues>();

        /// <summary>
        /// A default profile gets a string-table suffix in GetDisplayName and a star icon in
        /// RenderLayerPreview. CloneForMachine always clears this flag on the copy.
        /// </summary>
        public bool Default
        {
            get { return _default; }
            set { _default = value; }
        }

        /// <summary>
        /// A fresh Guid is assigned by the Machine constructor and by CloneForMachine.
        /// GetDisplayName falls back to this id as text.
        /// </summary>
        public Guid PId
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Must equal a Machine.Id for GetExtraVariables to find the machine and its custom values.
        /// </summary>
        public Guid PMachineId
        {
            get { return _machineid; }
            set { _machineid = value; }
        }

        /// <summary>
        /// Used for display, by FormatTemplate and as the base of GetSafeFileName. CloneForMachine
        /// appends its suffix argument to it.
        /// </summary>
        [ItemName]
        public string PName
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Published as a text variable by GetExtraVariables when this profile is the secondary
        /// profile.
        /// </summary>
        [ItemName]
        public string PUniqueKey
        {
            get { return _uniquekey; }
            set { _uniquekey = value; }
        }

        public FPrintProfileType PType
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// When non-empty, the trimmed badge text is drawn over the bottom quarter of the preview,
        /// using colours parsed from PBadgeBgColor and PBadgeTextColor.
        /// </summary>
        public string PBadge
        {
            get { return _badge; }
            set { _badge = value; }
        }

        public string PBadgeBgColor
        {
            get { return _badgebgcolor; }
            set { _badgebgcolor = value; }
        }

        public string PBadgeTextColor
        {
            get { return _badgetextcolor; }
            set { _badgetextcolor = value; }
        }

        public Guid? SupportProfileIdPreferred
        {
            get { return _supportprofilepreferred; }
            set { _supportprofilepreferred = value; }
        }

        public string SupportProfileUniqueKeyPreferred
        {
            get { return _supportprofileuniquekeypreferred; }
            set { _supportprofileuniquekeypreferred = value; }
        }

        public bool PArchived
        {
            get { return _archived; }
            set { _archived = value;}
        }

        public bool PLocked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        /// <summary>
        /// When false, all three summary-line methods return a masked list, and the preview gets a
        /// corner icon. CloneForMachine forces it to true for user copies.
        /// </summary>
        public bool PCanEdit
        {
            get { return _canEdit; }
            set { _canEdit = value;}
        }

        public bool PCanCopy
        {
            get { return _canCopy; }
            set { _canCopy = value;}
        }

        public bool PCanExport
        {
            get { return _canExport; }
            set { _canExport = value; }
        }

        public bool PCanDelete
        {
            get { return _canDeleted; }
            set { _canDeleted = value; }
        }

        [ItemName]
        public float Cost
        {
            get { return _cost; }
            set { _cost = value; }
        }

        [ItemName]
        public float Density
        {
            get { return _density; }
            set { _density = value; }
        }

        [ItemName]
        public string CostCurrency
        {
            get { return _costCurrency; }
            set { _costCurrency = value; }
        }

        [ItemName]
        public string PriceFormula
        {
            get { return _priceFormula; }
            set { _priceFormula = value; }
        }

        [ItemName]
        public bool OverridePrice
        {
            get { return _overridePrice; }
            set { _overridePrice = value; }
        }

        /// <summary>
        /// Colour text read by DrawingHelpers.ParseColor for the thumbnail, GetBackgroundColor and
        /// the preview background.
        /// </summary>
        [ItemName]
        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }

        [ItemName]
        [ToolbarHint("Layer thickness", CommandCategory.MachinePrintProfilesAdaptiveLayerHeight, "The layer thickness of your print in micron's", 0)]
        public float LayerThickness
        {
            get { return _layerThickness; }
            set { _layerThickness = value; }
        }

        [ItemName]
        [ToolbarHint("Adaptive layer thickness", CommandCategory.MachinePrintProfilesAdaptiveLayerHeight, "Using adaptive layer thickness these values set the bounds for the layer thickness. With adaptive layer thickness turned on the software will vary the layer thickness according to the surface normal of your model. On very shallow parts it will create thinner layers then on steep parts. This possibly reduce stair stepping on your model and at the same time speed up the print in non-important area's like supports. Depending on your printers hardware/software configuration this might or might not work. Use with caution. If you are not sure, do a dry run first.", 1)]
        public float AdaptiveLayerThicknessMin
        {
            get { return _adaptiveLayerThicknessMin; }
            set { _adaptiveLayerThicknessMin = value; }
        }

        [ItemName]
        public float AdaptiveLayerThicknessMax
        {
            get { return _adaptiveLayerThicknessMax; }
            set { _adaptiveLayerThicknessMax = value; }
        }

        [ItemName]
        [ToolbarHint("Skip bottom layers", CommandCategory.MachinePrintProfilesAdaptiveLayerHeight, "Skip variable layer height in the bottom layers set in your print profile. This will use the default layer thickness and exposure time set for bottom layers for the amount of bottom layers defined.", 3)]
        public bool AdaptiveLayerThicknessSkipBottomLayers
        {
            get { return _adaptiveLayerThicknessSkipBottomLayers; }
            set { _adaptiveLayerThicknessSkipBottomLayers = value; }
        }

        [ItemName]
        [ToolbarHint("Exposure calculation", CommandCategory.MachinePrintProfilesAdaptiveLayerHeight, "There are 3 ways to calculate the exposure when using adaptive layer height. Which one to use depends on your usage scenario. <br><br>1. None: the default exposure setting is taken for each of the layers<br>2. Linear: a linear interpolation is done between the min/max values set below this setting in the interface. The thinnest layer will get min exposure, the thickest will get max exposure<br>3. Exponential: an exact calculation is done based under the saved settings under 'calculate exposure' in the exposure tab. This requiresknowing a lot of technical details about your machine and is usually only suited for industrial users.", 4)]
        public AdaptiveLayerExposureType AdaptiveLayerExposureType
        {
            get { return _adaptiveLayerExposureType; }
            set { _adaptiveLayerExposureType = value; }
        }

        [ItemName]
        [ToolbarHint("Other notes about adaptive layer thickness", CommandCategory.MachinePrintProfilesAdaptiveLayerHeight, "<ol><li>With adaptive layer thickness on the image of the print profile indicates the min/max value.</li><li>When switching to a profile with adaptive layer thickness the 3d view automatically calculates. Any other part manipulation requires the user to click the 'refresh' icon on top of the slice trackbar. </li><li>Before slicing the adaptive layer calculation is repeated, to make sure slices correspond with part/support state.</ol>", 5)]
        public int AdaptiveLayerExposureMin
        {
            get { return _adaptiveLayerExposureMin; }
            set { _adaptiveLayerExposureMin = value; }
        }

        [ItemName]
        public int AdaptiveLayerExposureMax
        {
            get { return _adaptiveLayerExposureMax; }
            set { _adaptiveLayerExposureMax = value; }
        }

        public string ExposureTimeFormula
        {
            get { return _exposureTimeFormula; }
            set { _exposureTimeFormula = value; }
        }

        public string LayerThicknessFormula
        {
            get { return _layerThicknessFormula; }
            set { _layerThicknessFormula = value; }
        }

        /// <summary>
        /// The enum value decides which planner and layer source are created. Modes other than the
        /// three handled ones fall through to the default branch everywhere in this class.
        /// </summary>
        public FLayerMode LayerMode
        {
            get { return _layerMode; }
            set { _layerMode = value; }
        }

        /// <summary>
        /// Thickness table text for the data-table mode. This class only stores it.
        /// </summary>
        public string LayerThicknessData
        {
            get { return _layerThicknessData; }
            set { _layerThicknessData = value; }
        }

        [ItemName]
        [ToolbarHint("Exposure time", CommandCategory.MachinePrintProfilesDLP, "This is the default exposure time for each layer. If you know your materials parameters you can calculate it with the calculate button", 0)]
        public int ExposureTime
        {
            get { return _exposureTime; }
            set { _exposureTime = value; }
        }

        [ItemName]
        [ToolbarHint("Exposure time bottom", CommandCategory.MachinePrintProfilesDLP, "This the bottom layers exposure time.", 0)]
        public int ExposureTimeBottom
        {
            get { return _exposureTimeBottom; }
            set { _exposureTimeBottom = value; }
        }

        /// <summary>
        /// Counts the first layers that use bottom settings. Both estimates test i &lt; value, so 3
        /// means layers 0, 1 and 2. For SLA and DLPSLA machines, GetBottomLayerCount returns
        /// SLANrOfBottomLayers instead.
        /// </summary>
        [ItemName]
        [ToolbarHint("Bottom layers count", CommandCategory.MachinePrintProfilesDLP, "The amount of layers that carry the bottom exposure time", 0)]
        public int ExposureNrOfBottomLayers
        {
            get { return _exposureNrOfBottomLayers; }
            set { _exposureNrOfBottomLayers = value; }
        }

        /// <summary>
        /// Off times are added per layer only in the DLP branch of EstimatePrintSeconds.
        /// EstimateTotalTime leaves them out.
        /// </summary>
        [ItemName]
        [ToolbarHint("Rest time after retract / off time ", CommandCategory.MachinePrintProfilesDLP, "This is an extra value that can be used to let the resin settle before exposure.", 0)]
        public int ExposureOffTimeBetweenLayers
        {
            get { return _exposureOffTimeBetweenLayers; }
            set { _exposureOffTimeBetweenLayers = value; }
        }

        [ItemName]
        public int ExposureOffTimeBetweenLayersBottom
        {
            get { return _exposureOffTimeBetweenLayersBottom; }
            set { _exposureOffTimeBetweenLayersBottom = value; }
        }

        [ItemName]
        [ToolbarHint("Rest time before lift ", CommandCategory.MachinePrintProfilesDLP, "This is an extra value that can be used in some machines to let the resin settle before exposure.", 0)]
        public int RestTimeBeforeLift
        {
            get { return _restTimeBeforeLift; }
            set { _restTimeBeforeLift = value; }
        }

        [ItemName]
        public int RestTimeBeforeLiftBottom
        {
            get { return _restTimeBeforeLiftBottom; }
            set { _restTimeBeforeLiftBottom = value; }
        }

        [ItemName]
        [ToolbarHint("Rest time after lift layers ", CommandCategory.MachinePrintProfilesDLP, "This is a variable that can be inserted to pause during the movement. (after lift). This can for example reduce jerk in machines that don't have proper acceleration/jerk management.", 0)]
        public int RestTimeAfterLift
        {
            get { return _restTimeAfterLift; }
            set { _restTimeAfterLift = value; }
        }

        [ItemName]
        public int RestTimeAfterLiftBottom
        {
            get { return _restTimeAfterLiftBottom; }
            set { _restTimeAfterLiftBottom = value; }
        }

        /// <summary>
        /// When true, EstimatePrintSeconds ignores the machine type and the per-layer timings and
        /// uses layers × AverageLayerTime.
        /// </summary>
        [ItemName]
        [ToolbarHint("Override print time estimate", CommandCategory.MachinePrintProfilesDLP, "By default the print time will be estimated based on slice output type. With this setting you can override the time calculation to be based on a constant time per layer.", 0)]
        public bool AverageLayerTimeAsOverridePrintTime
        {
            get { return _averageLayerTimeAsOverridePrintTime; }
            set { _averageLayerTimeAsOverridePrintTime = value; }
        }

        [ItemName]
        [ToolbarHint("Transition layers", CommandCategory.MachinePrintProfilesDLP, "Amount of layers after the bottom (burn in) layers over which the exposure time per layer is slowly decreased to the normal exposure time.", 0)]
        public int TransitionLayers
        {
            get { return _transitionlayers; }
            set { _transitionlayers = value; }
        }

        [ItemName]
        [ToolbarHint("Average layer build time", CommandCategory.MachinePrintProfilesDLP, "This value is just for display purposes only. It is used in calculating the print job time estimation.", 0)]
        public int AverageLayerTime
        {
            get { return _averageLayerTime; }
            set { _averageLayerTime = value; }
        }

        /// <summary>
        /// Stored flag only. RenderGridBitmap takes two-stage lifting as a separate parameter
        /// rather than reading this property.
        /// </summary>
        [ItemName]
        public bool TwoStageLifting
        {
            get { return _twoStageLifting; }
            set { _twoStageLifting = value; }
        }

        [ItemName]
        [ToolbarHint("Z Lift distance", CommandCategory.MachinePrintProfilesDLP, "use this variable to tell your machine how far it should move in Z direction each retraction", 0)]
        public float ZLiftDistance
        {
            get { return _zLiftDistance; }
            set { _zLiftDistance = value; }
        }

        [ItemName]
        public float ZLiftDistanceFast
        {
            get { return _zLiftDistanceFast; }
            set { _zLiftDistanceFast = value; }
        }

        [ItemName]
        public float ZLiftDistanceRetractSlow
        {
            get { return _zLiftDistanceRetractSlow; }
            set { _zLiftDistanceRetractSlow = value; }
        }

        [ItemName]
        public float ZLiftDistanceRetractFast
        {
            get { return _zLiftDistanceRetractFast; }
            set { _zLiftDistanceRetractFast = value; }
        }

        [ItemName]
        [ToolbarHint("Z Lift distance bottom", CommandCategory.MachinePrintProfilesDLP, "use this variable to tell your machine how far it should move in Z direction each retraction (bottom layers)", 0)]
        public float ZLiftDistanceBottom
        {
            get { return _zLiftDistanceBottom; }
            set { _zLiftDistanceBottom = value; }
        }

        [ItemName]
        public float ZLiftDistanceFastBottom
        {
            get { return _zLiftDistanceFastBottom; }
            set { _zLiftDistanceFastBottom = value; }
        }

        [ItemName]
        public float ZLiftDistanceRetractSlowBottom
        {
            get { return _zLiftDistanceRetractSlowBottom; }
            set { _zLiftDistanceRetractSlowBottom = value; }
        }

        [ItemName]
        public float ZLiftDistanceRetractFastBottom
        {
            get { return _zLiftDistanceRetractFastBottom; }
            set { _zLiftDistanceRetractFastBottom = value; }
        }

        [ItemName]
        [ToolbarHint("Z Lift speed", CommandCategory.MachinePrintProfilesDLP, "The speed of your primary axis", 0)]
        public float ZLiftSpeed
        {
            get { return _zLiftSpeed; }
            set { _zLiftSpeed = value; }
        }

        [ItemName]
        public float ZLiftSpeedFast
        {
            get { return _zLiftSpeedFast; }
            set { _zLiftSpeedFast = value; }
        }

        [ItemName]
        [ToolbarHint("Z Lift speed bottom layers", CommandCategory.MachinePrintProfilesDLP, "The speed of your primary axis", 0)]
        public float ZLiftSpeedBottom
        {
            get { return _zLiftSpeedBottom; }
            set { _zLiftSpeedBottom = value; }
        }

        [ItemName]
        public float ZLiftSpeedFastBottom
        {
            get { return _zLiftSpeedFastBottom; }
            set { _zLiftSpeedFastBottom = value; }
        }

        [ItemName]
        [ToolbarHint("Z Retract speed", CommandCategory.MachinePrintProfilesDLP, "Z Lift speed during retraction", 0)]
        public float ZLiftSpeedRetract
        {
            get { return _zLiftSpeedRetract; }
            set { _zLiftSpeedRetract = value; }
        }

        [ItemName]
        public float ZLiftSpeedRetractFast
        {
            get { return _zLiftSpeedRetractFast; }
            set { _zLiftSpeedRetractFast = value; }
        }

        /// <summary>
        /// A zero value makes both estimates use ZLiftSpeedRetract for bottom retracts.
        /// NormalizeSettings also replaces any value of 1 or less with ZLiftSpeedRetract.
        /// </summary>
        [ItemName]
        [ToolbarHint("Z Retract speed bottom layers", CommandCategory.MachinePrintProfilesDLP, "Z Lift speed during retraction at the bottom layers", 0)]
        public float ZLiftSpeedRetractBottom
        {
            get { return _zLiftSpeedRetractBottom; }
            set { _zLiftSpeedRetractBottom = value; }
        }

        [ItemName]
        public float ZLiftSpeedRetractFastBottom
        {
            get { return _zLiftSpeedRetractFastBottom; }
            set { _zLiftSpeedRetractFastBottom = value; }
        }

        [ItemName]
        [ToolbarHint("Pixel dimming", CommandCategory.MachinePrintProfilesPostProcessing, "When you have large crosssectional area's you might risk overexposure and dimmensional inaccuracy. To prevent this you can dim the exposure on the inside of larger surfaces.", 0)]
        public float PixelDimmingWallThickness
        {
            get { return _pixelDimmingWallThickness; }
            set { _pixelDimmingWallThickness = value; }
        }

        [ItemName]
        public float PixelDimmingPct
        {
            get { return _pixelDimmingPct; }
            set { _pixelDimmingPct = value; }
        }

        [ItemName]
        public int PixelDimmingSkipBottomLayers
        {
            get { return _pixelDimmingSkipBottomLayers; }
            set { _pixelDimmingSkipBottomLayers = value; }
        }

        [ItemName]
        public bool PixelDimmingUseGrid
        {
            get { return _pixelDimmingUseGrid; }
            set { _pixelDimmingUseGrid = value; }
        }

        /// <summary>
        /// Length offset for normal layers. It is converted to whole pixels with the machine's X
        /// pixel size, so 0.1 at 0.05 per pixel gives 2 pixels.
        /// </summary>
        [ItemName]
        [ToolbarHint("XY Compensation", CommandCategory.MachinePrintProfilesPostProcessing, "This is a correction that applies a fixed amount of growth or shrinkage to the edges of your model. It's a rolling ball offset. For the configured number of bottom layers you can define a seperate value. You can choose to not apply it to supports to prevent tips getting to small or to big. Bottom layers will always get the offset. If you use 'transition layers' in your print you may choose to use a linear shift from the XY offset at the bottom layers to the normal layers. Similar as the exposure time the change will be evenly distributed. ", 0)]
        public float XYCompensation
        {
            get { return _xycompensation; }
            set { _xycompensation = value; }
        }

        [ItemName]
        public float XYCompensationBottom
        {
            get { return _xycompensationbottom; }
            set { _xycompensationbottom = value; }
        }

        [ItemName]
        public bool XYCompensationUseInside
        {
            get { return _xycompensationuseinside; }
            set { _xycompensationuseinside = value; }
        }

        [ItemName]
        public float XYCompensationInside
        {
            get { return _xycompensationinside; }
            set { _xycompensationinside = value; }
        }

        [ItemName]
        public float XYCompensationBottomInside
        {
            get { return _xycompensationbottominside; }
            set { _xycompensationbottominside = value; }
        }

        [ItemName]
        public bool XYCompensationTransitionLayers
        {
            get { return _xycompensationtransitionLayers; }
            set { _xycompensationtransitionLayers = value; }
        }

        [ItemName]
        public bool XYCompensationSkipSupports
        {
            get { return _xycompensationSkipSupports; }
            set { _xycompensationSkipSupports = value; }
        }

        public string XYCompensationFormula
        {
            get { return _xycompensationFormula; }
            set { _xycompensationFormula = value; }
        }

        [ItemName]
        [ToolbarHint("Anti aliasing", CommandCategory.MachinePrintProfilesPostProcessing, "Pixel based machines profit greatly from anti aliasing capabilities of modern day GPU's. This prevents jagged edges by using various shades of gray instead of just black and white.", 0)]
        public AntiAliasing AntiAliasing
        {
            get { return _antialiasing; }
            set { _antialiasing = value; }
        }

        [ItemName]
        [ToolbarHint("3D Anti aliasing", CommandCategory.MachinePrintProfilesPostProcessing, "3D Anti aliasing means the vector curves of your model will also be analysed over the Y and Z axis in order to achieve a better interpolation in images. This attempts to better smooth the vertical layer lines that can be seen on surfaces under a slight angle. 3D anti aliasing is a computationally expensive technique and will result in slower slicing operation. ", 0)]
        public bool AntiAliasing3d
        {
            get { return _antialiasing3d; }
            set { _antialiasing3d = value; }
        }

        /// <summary>
        /// A value of 0 makes GetPixelCorrectionLines print a fixed string-table text instead of a
        /// number.
        /// </summary>
        [ItemName]
        [ToolbarHint("Curve reduction", CommandCategory.MachinePrintProfilesPostProcessing, "When you are exporting vector based slices you can reduce curves. This parameter sets the maximum deviation you would like from the existing curve.", 0)]
        public float CurveReductionEpsilon
        {
            get { return _curveReductionEpsilon; }
            set { _curveReductionEpsilon = value; }
        }

        [ToolbarHint("Non Linear Gray Scale Filter", CommandCategory.MachinePrintProfilesPostProcessing, "Applies a (custom) non-lineair grayscale output filter to all pixels outputted. This allows you to set a map of 256 values for each value of a pixel to convert to. The first value is for a black pixel, the last value of a white pixel. 0-255. ", 0)]
        public string NonLinearGrayScaleFilter
        {
            get { return _nonLinearGrayScaleFilter; }
            set { _nonLinearGrayScaleFilter = value; }
        }

        public bool NonLinearGrayScaleFilterActive
        {
            get { return _nonLinearGrayScaleFilterActive; }
            set { _nonLinearGrayScaleFilterActive = value; }
        }

        public string NonLinearGrayScaleFilterFormula
        {
            get { return _nonLinearGrayScaleFilterFormula; }
            set { _nonLinearGrayScaleFilterFormula = value; }
        }

        [ItemName]
        [ToolbarHint("Outer wall line width (Spot size)", CommandCategory.MachinePrintProfilesSLA, "this is usually your laser's spot size.", 0)]
        public float SLASpotSize
        {
            get { return _slaSpotSize; }
            set { _slaSpotSize = value; }
        }

        [ItemName]
        [ToolbarHint("Inner wall line width (Spot size)", CommandCategory.MachinePrintProfilesSLA, "this is usually your laser's spot size. Inner lines will be seperated by this distance", 0)]
        public float SLAInnerWallLineWidth
        {
            get { return _slaInnerWallLineWidth; }
            set { _slaInnerWallLineWidth = value; }
        }

        [ItemName]
        [ToolbarHint("Wall thickness", CommandCategory.MachinePrintProfilesSLA, "this is the amount of offsets will be drawn before the infill starts", 0)]
        public float SLAWallThickness
        {
            get { return _slaWallThickness; }
            set { _slaWallThickness = value; }
        }

        [ItemName]
        [ToolbarHint("Original mesh slice contour", CommandCategory.MachinePrintProfilesSLA, "This settings allows you to include the original slice contour as extra coordinates in your gcode.", 0)]
        public bool SLAOutputOriginalMeshContour
        {
            get { return _slaOutputOriginalMeshContour; }
            set { _slaOutputOriginalMeshContour = value; }
        }

        [ItemName]
        [ToolbarHint("Advanced custom offsets", CommandCategory.MachinePrintProfilesSLA, "With this settings you can gain 100% control over how offsets are generated. Enter each offsets in distance from the mesh contour.", 0)]
        public bool SLAUseCustomOffsets
        {
            get { return _slaUseCustomOffsets; }
            set { _slaUseCustomOffsets = value; }
        }

        /// <summary>
        /// Offsets text, one value per line. NormalizeSettings replaces a string-table separator
        /// with Environment.NewLine, and GetLayerOffsets splits formula text on
        /// Environment.NewLine.
        /// </summary>
        [ItemName]
        public string SLACustomOffsets
        {
            get { return _slaCustomOffsets; }
            set { _slaCustomOffsets = value; }
        }

        [ItemName]
        public string SLACustomOffsetsSupports
        {
            get { return _slaCustomOffsetsSupports; }
            set { _slaCustomOffsetsSupports = value; }
        }

        [ItemName]
        public bool SLASkipSupports
        {
            get { return _slaSkipSupports; }
            set { _slaSkipSupports = value; }
        }

        [ItemName]
        [ToolbarHint("Infill-wall overlap", CommandCategory.MachinePrintProfilesSLA, "this is the amount of overlap between the walls and infill of a model.", 0)]
        public float SLAWallOverlap
        {
            get { return _slaWallOverlap; }
            set { _slaWallOverlap = value; }
        }

        [ItemName]
        [ToolbarHint("Smooth arches between sharp corners", CommandCategory.MachinePrintProfilesSLA, " this increases print time but also increases edge sharpness.", 0)]
        public bool SLACornerSmoothing
        {
            get { return _slaCornerSmoothing; }
            set { _slaCornerSmoothing = value; }
        }

        [ItemName]
        [ToolbarHint("Smooth connection between infill lines", CommandCategory.MachinePrintProfilesSLA, "this draws nice bows between hatches. This can reduce machine vibration and increase accuracy", 0)]
        public bool SLAHatchSmoothing
        {
            get { return _slaHatchSmoothing; }
            set { _slaHatchSmoothing = value; }
        }

        [ItemName]
        [ToolbarHint("Infills activated", CommandCategory.MachinePrintProfilesSLA, "determines wether the infill/skin/top bottom is added or not.", 0)]
        public bool SLAInfill
        {
            get { return _slaInfill; }
            set { _slaInfill = value; }
        }

        [ItemName]
        [ToolbarHint("Infill percentage interior", CommandCategory.MachinePrintProfilesSLA, "determines the density of the infill", 0)]
        public float SLAInfillPct
        {
            get { return _slaInfillPct; }
            set { _slaInfillPct = value; }
        }

        [ItemName]
        [ToolbarHint("Infill percentage top/bottom", CommandCategory.MachinePrintProfilesSLA, "these are outer skins and can require a more dense infill", 0)]
        public float SLAInfillPctTopBottomSkin
        {
            get { return _slaInfillPctTopBottomSkin; }
            set { _slaInfillPctTopBottomSkin = value; }
        }

        [ItemName]
        [ToolbarHint("Bottom speed", CommandCategory.MachinePrintProfilesSLA, "Speed at bottom layers printing", 0)]
        public float SLASpeedBottom
        {
            get { return _slaSpeedBottom; }
            set { _slaSpeedBottom = value; }
        }

        [ItemName]
        [ToolbarHint("Normal speed", CommandCategory.MachinePrintProfilesSLA, "Speed at normal layers printing", 0)]
        public float SLASpeedNormal
        {
            get { return _slaSpeedNormal; }
            set { _slaSpeedNormal = value; }
        }

        [ItemName]
        [ToolbarHint("Normal speed minimum (adaptive)", CommandCategory.MachinePrintProfilesSLA, "Speed minimum for when using adaptive layer height.", 0)]
        public float SLASpeedAdaptiveLayersMin
        {
            get { return _slaSpeedAdaptiveLayersMin; }
            set { _slaSpeedAdaptiveLayersMin = value; }
        }

        [ItemName]
        [ToolbarHint("Normal speed maximum (adaptive)", CommandCategory.MachinePrintProfilesSLA, "Speed maximum for when using adaptive layer height.", 0)]
        public float SLASpeedAdaptiveLayersMax
        {
            get { return _slaSpeedAdaptiveLayersMax; }
            set { _slaSpeedAdaptiveLayersMax = value; }
        }

        [ItemName]
        [ToolbarHint("Travel speed", CommandCategory.MachinePrintProfilesSLA, "Travel speed of the laser when not printing", 0)]
        public float SLASpeedTravel
        {
            get { return _slaSpeedTravel; }
            set { _slaSpeedTravel = value; }
        }

        /// <summary>
        /// Bottom layer count used for SLA and DLPSLA machines by GetBottomLayerCount; the Machine
        /// constructor sets it to 2.
        /// </summary>
        [ItemName]
        [ToolbarHint("Bottom layer count", CommandCategory.MachinePrintProfilesSLA, "Number of bottom layers with different speed.", 0)]
        public int SLANrOfBottomLayers
        {
            get { return _slaNrOfBottomLayers; }
            set { _slaNrOfBottomLayers = value; }
        }

        [ItemName]
        [ToolbarHint("Random segment start point", CommandCategory.MachinePrintProfilesSLA, "Each curve is connected to the next by a G0 move. With this option activated the next point is picked at random. Otherwise the closes point will be picked.", 0)]
        public bool SLARandomNextPoint
        {
            get { return _slaRandomNextPoint; }
            set { _slaRandomNextPoint = value; }
        }

        [ItemName]
        [ToolbarHint("Start walls from the inside", CommandCategory.MachinePrintProfilesSLA, "By default the wall contours are walked inside out. This option reverses the list and starts with the inner wall first.", 0)]
        public bool SLAWallsStartFromInside
        {
            get { return _slaWallsStartFromInside; }
            set { _slaWallsStartFromInside = value; }
        }

        [ItemName]
        [ToolbarHint("Shrinkage correction", CommandCategory.MachinePrintProfilePreProcessing, "The shrinkage correction is a percentage correction in 1, 2 or 3 directions of your model. If your resin shrinks or expands during solidification this might be a way to correct that effect.", 0)]
        public bool ShrinkageScaleCorrection
        {
            get { return _shrinkageScaleCorrection; }
            set { _shrinkageScaleCorrection = value; }
        }

        [ItemName]
        public float ShrinkageScaleX
        {
            get { return _shrinkageScaleX; }
            set { _shrinkageScaleX = value; }
        }

        [ItemName]
        public float ShrinkageScaleY
        {
            get { return _shrinkageScaleY; }
            set { _shrinkageScaleY = value; }
        }

        [ItemName]
        public float ShrinkageScaleZ
        {
            get { return _shrinkageScaleZ; }
            set { _shrinkageScaleZ = value; }
        }

        [ItemName]
        [ToolbarHint("Z Bleed correction", CommandCategory.MachinePrintProfilePreProcessing, "If you notice in arches of your printed models you have to much material there is a change that you experience 'z bleed'. The light penetrates to deep into the resin thereby exposing extra material in other layers than the current projected layer.You can try to reduce this over exposure by applying a little correction.<br /><br />This setting or command applies a correction to prevent over exposure of downward facing surfaces. It compresses the mesh in vertical direction depending on face angle. A full downward face gets the full correction. A partially downward face only <br /><br />Make sure when using this function as a command in the editor that it is not enabled as a setting in the print profile. This would result in double correction.", 0)]
        public float ZBleedCorrection
        {
            get { return _zBleedCorrection; }
            set { _zBleedCorrection = value; }
        }

        [ItemName]
        public bool ZBleedIgnoreBottom
        {
            get { return _zBleedIgnoreBottom; }
            set { _zBleedIgnoreBottom = value; }
        }

        public float ZBleedBottomVerticesMargin
        {
            get { return _zBleedBottomVerticesMargin; }
            set { _zBleedBottomVerticesMargin = value; }
        }

        public float ZBleedMaxZNormal
        {
            get { return _zBleedMaxZNormal; }
            set { _zBleedMaxZNormal = value; }
        }

        public float ZBleedMinSurface
        {
            get { return _zBleedMinSurface; }
            set { _zBleedMinSurface = value; }
        }

        /// <summary>
        /// FormatTemplate skips both placeholders of this pair when the key is null or empty, so
        /// the placeholders stay in the output text.
        /// </summary>
        [ItemName]
        public string CustomSetting1Key
        {
            get { return _customSetting1Key; }
            set { _customSetting1Key = value; }
        }

        [ItemName]
        public float CustomSetting1
        {
            get { return _customSetting1; }
            set { _customSetting1 = value; }
        }

        [ItemName]
        public string CustomSetting2Key
        {
            get { return _customSetting2Key; }
            set { _customSetting2Key = value; }
        }

        [ItemName]
        public float CustomSetting2
        {
            get { return _customSetting2; }
            set { _customSetting2 = value; }
        }

        [ItemName]
        public string CustomSetting3Key
        {
            get { return _customSetting3Key; }
            set { _customSetting3Key = value; }
        }

        [ItemName]
        public float CustomSetting3
        {
            get { return _customSetting3; }
            set { _customSetting3 = value; }
        }

        [ItemName]
        public string CustomSetting4Key
        {
            get { return _customSetting4Key; }
            set { _customSetting4Key = value; }
        }

        [ItemName]
        public float CustomSetting4
        {
            get { return _customSetting4; }
            set { _customSetting4 = value; }
        }

        [ItemName]
        public string CustomSetting5Key
        {
            get { return _customSetting5Key; }
            set { _customSetting5Key = value; }
        }

        [ItemName]
        public float CustomSetting5
        {
            get { return _customSetting5; }
            set { _customSetting5 = value; }
        }

        /// <summary>
        /// Inputs for the exposure calculation. This class only stores them.
        /// </summary>
        [ItemName]
        public float ExposureCriticalDose
        {
            get { return _xxexposurecriticaldose; }
            set { _xxexposurecriticaldose = value; }
        }

        [ItemName]
        public float ExposurePenetrationDepth
        {
            get { return _xxexposurepenetrationdepth; }
            set { _xxexposurepenetrationdepth = value; }
        }

        [ItemName]
        public float ExposureOverCurePercentage
        {
            get { return _xxexposureovercurepercentage; }
            set { _xxexposureovercurepercentage = value; }
        }

        [ItemName]
        public float ExposureEnergyMachine
        {
            get { return _xxexposureenergymachine; }
            set { _xxexposureenergymachine = value; }
        }

        public bool FilterWaxSupport
        {
            get { return _xxfilterwaxsupport; }
            set { _xxfilterwaxsupport = value; }
        }

        public int FilterWaxSupportCocoonSizePixels
        {
            get { return _xxfilterwaxsupportcocoonsizepixels; }
            set { _xxfilterwaxsupportcocoonsizepixels = value; }
        }

        public int InterlaceFactor
        {
            get { return _interlaceFactor; }
            set { _interlaceFactor = value; }
        }

        public float InkjetSupportScaleFactor
        {
            get { return _inkjetSupportScaleFactor; }
            set { _inkjetSupportScaleFactor = value; }
        }

        public int InkjetDiamondWallWidthPx
        {
            get { return _inkjetDiamondWallWidthPx; }
            set { _inkjetDiamondWallWidthPx = value; }
        }

        public int InkjetDiamondWallSpacingPx
        {
            get { return _inkjetDiamondWallSpacingPx; }
            set { _inkjetDiamondWallSpacingPx = value; }
        }

        /// <summary>
        /// Passed to RightsHelper.CanEdit. CloneForMachine sets this one to 1 when a user copy is
        /// made.
        /// </summary>
        public int RightsGeneralProperties
        {
            get { return _rightsGeneralProperties; }
            set { _rightsGeneralProperties = value; }
        }

        public int RightsLayerThickness
        {
            get { return _rightsLayerThickness; }
            set { _rightsLayerThickness = value; }
        }

        public int RightsOtherPrintParameters
        {
            get { return _rightsOtherPrintParameters; }
            set { _rightsOtherPrintParameters = value; }
        }

        public int RightsDlp
        {
            get { return _rightsDlp; }
            set { _rightsDlp = value; }
        }

        public int RightsSla
        {
            get { return _rightsSla; }
            set { _rightsSla = value; }
        }

        public int RightsZBleedCorrection
        {
            get { return _rightsZBleedCorrection; }
            set { _rightsZBleedCorrection = value; }
        }

        public int RightsShrinkageCorrection
        {
            get { return _rightsShrinkageCorrection; }
            set { _rightsShrinkageCorrection = value; }
        }

        public int RightsAntiAliasing
        {
            get { return _rightsAntiAliasing; }
            set { _rightsAntiAliasing = value; }
        }

        public int RightsXYCorrection
        {
            get { return _rightsXYCorrection; }
            set { _rightsXYCorrection = value; }
        }

        public int RightsCurveReduction
        {
            get { return _rightsCurveReduction; }
            set { _rightsCurveReduction = value; }
        }

        public int RightsPixelDimming
        {
            get { return _rightsPixelDimming; }
            set { _rightsPixelDimming = value; }
        }

        public int RightsAntiAliasing3D
        {
            get { return _rightsAntiAliasing3d; }
            set { _rightsAntiAliasing3d = value; }
        }

        public int RightsNonLinearFilter
        {
            get { return _rightsNonLinearFilter; }
            set { _rightsNonLinearFilter = value; }
        }

        public int RightsCustomSettings
        {
            get { return _rightsCustomSettings; }
            set { _rightsCustomSettings = value; }
        }

        /// <summary>
        /// Name plus a default marker, falling back to the id when the name is missing.
        /// </summary>
        public string GetDisplayName()
        {
            string result = this.PName;

            // A null name on a default profile still yields the suffix, because string
            // concatenation treats null as empty.
            if (this.Default)
                result += EncodedStringTable.LookupString(-2032643240);
            
            // The result falls back to the Guid text only when the combined result is null or
            // empty.
            if (string.IsNullOrEmpty(result))
                result = this.PId.ToString();

            return result;
        }

        /// <summary>
        /// Replaces each placeholder token in s with the matching setting. Each Replace runs on the
        /// output of the one before it, so a substituted value that contains a later token would
        /// also be replaced.
        /// </summary>
        public string FormatTemplate(string s)
        {
            s = s.Replace(EncodedStringTable.LookupString(-2032644002), this.PName);
            // Thickness is offered twice: once in millimetres (50 gives 0.05) and once raw in
            // microns (50). The ToString(format) calls use the current thread culture, so the
            // decimal separator depends on the machine's locale.
            s = s.Replace(EncodedStringTable.LookupString(-2032644013), (this.LayerThickness / 1000f).ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032643909), this.LayerThickness.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032643967), this.CostCurrency);
            // Cost uses a separate format string from the other floats.
            s = s.Replace(EncodedStringTable.LookupString(-2032643859), this.Cost.ToString(EncodedStringTable.LookupString(-2032643871)));
            s = s.Replace(EncodedStringTable.LookupString(-2032643846), this.Density.ToString(EncodedStringTable.LookupString(-2032524594)));
            // Each time is offered in seconds (4000 ms gives 4) and again below as whole
            // milliseconds (4000).
            s = s.Replace(EncodedStringTable.LookupString(-2032643895), (this.ExposureTimeBottom / 1000f).ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644306), (this.ExposureTime / 1000f).ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644299), (this.ExposureOffTimeBetweenLayersBottom / 1000f).ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644246), (this.ExposureOffTimeBetweenLayers / 1000f).ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644287), (this.AverageLayerTime / 1000f).ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644188), this.ExposureTimeBottom.ToString());
            s = s.Replace(EncodedStringTable.LookupString(-2032644210), this.ExposureTime.ToString());
            s = s.Replace(EncodedStringTable.LookupString(-2032644198), this.ExposureOffTimeBetweenLayersBottom.ToString());
            s = s.Replace(EncodedStringTable.LookupString(-2032644148), this.ExposureOffTimeBetweenLayers.ToString());
            s = s.Replace(EncodedStringTable.LookupString(-2032644568), this.AverageLayerTime.ToString());
            s = s.Replace(EncodedStringTable.LookupString(-2032644560), this.ExposureNrOfBottomLayers.ToString());
            s = s.Replace(EncodedStringTable.LookupString(-2032644592), this.ZLiftDistanceBottom.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644485), this.ZLiftDistance.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644544), this.ZLiftSpeedBottom.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644440), this.ZLiftSpeedRetractBottom.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644465), this.ZLiftSpeedRetract.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644464), this.ZLiftSpeed.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644382), this.PixelDimmingWallThickness.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644413), this.PixelDimmingPct.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644822), this.PixelDimmingSkipBottomLayers.ToString());
            s = s.Replace(EncodedStringTable.LookupString(-2032644858), this.XYCompensationBottom.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644758), this.XYCompensation.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644752), this.ZBleedCorrection.ToString(EncodedStringTable.LookupString(-2032524594)));
            // Enum and bool values are inserted via ToString, giving the member name (for example
            // four) or True/False.
            s = s.Replace(EncodedStringTable.LookupString(-2032644776), this.AntiAliasing.ToString());
            s = s.Replace(EncodedStringTable.LookupString(-2032644700), this.SLASpotSize.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644681), this.SLAWallThickness.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644705), this.SLAWallOverlap.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644635), this.SLACornerSmoothing.ToString());
            s = s.Replace(EncodedStringTable.LookupString(-2032644657), this.SLAHatchSmoothing.ToString());
            s = s.Replace(EncodedStringTable.LookupString(-2032644656), this.SLAInfillPctTopBottomSkin.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032645071), this.SLAInfillPct.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032645091), this.SLASpeedBottom.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032645013), this.SLASpeedNormal.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032645007), this.SLANrOfBottomLayers.ToString());
            s = s.Replace(EncodedStringTable.LookupString(-2032645036), this.ShrinkageScaleCorrection.ToString());
            s = s.Replace(EncodedStringTable.LookupString(-2032644940), this.ShrinkageScaleX.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644989), this.ShrinkageScaleY.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644886), this.ShrinkageScaleZ.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644879), this.CurveReductionEpsilon.ToString(EncodedStringTable.LookupString(-2032524594)));
            s = s.Replace(EncodedStringTable.LookupString(-2032644906), this.Color);
            // Each custom pair is substituted only when its key is set: the key itself, then the
            // value in two formats.
            if (!string.IsNullOrEmpty(this.CustomSetting1Key))
            {
                s = s.Replace(EncodedStringTable.LookupString(-2032645333), this.CustomSetting1Key);
                s = s.Replace(EncodedStringTable.LookupString(-2032645364), this.CustomSetting1.ToString(EncodedStringTable.LookupString(-2032503058)));
                s = s.Replace(EncodedStringTable.LookupString(-2032645359), this.CustomSetting1.ToString(EncodedStringTable.LookupString(-2032524594)));
            }
            if (!string.IsNullOrEmpty(this.CustomSetting2Key))
            {
                s = s.Replace(EncodedStringTable.LookupString(-2032645249), this.CustomSetting2Key);
                s = s.Replace(EncodedStringTable.LookupString(-2032645312), this.CustomSetting2.ToString(EncodedStringTable.LookupString(-2032503058)));
                s = s.Replace(EncodedStringTable.LookupString(-2032645211), this.CustomSetting2.ToString(EncodedStringTable.LookupString(-2032524594)));
            }
            if (!string.IsNullOrEmpty(this.CustomSetting3Key))
            {
                s = s.Replace(EncodedStringTable.LookupString(-2032645197), this.CustomSetting3Key);
                s = s.Replace(EncodedStringTable.LookupString(-2032645228), this.CustomSetting3.ToString(EncodedStringTable.LookupString(-2032503058)));
                s = s.Replace(EncodedStringTable.LookupString(-2032645127), this.CustomSetting3.ToString(EncodedStringTable.LookupString(-2032524594)));
            }
            if (!string.IsNullOrEmpty(this.CustomSetting4Key))
            {
                s = s.Replace(EncodedStringTable.LookupString(-2032645177), this.CustomSetting4Key);
                s = s.Replace(EncodedStringTable.LookupString(-2032645592), this.CustomSetting4.ToString(EncodedStringTable.LookupString(-2032503058)));
                s = s.Replace(EncodedStringTable.LookupString(-2032645619), this.CustomSetting4.ToString(EncodedStringTable.LookupString(-2032524594)));
            }
            if (!string.IsNullOrEmpty(this.CustomSetting5Key))
            {
                s = s.Replace(EncodedStringTable.LookupString(-2032645605), this.CustomSetting5Key);
                s = s.Replace(EncodedStringTable.LookupString(-2032645508), this.CustomSetting5.ToString(EncodedStringTable.LookupString(-2032503058)));
                s = s.Replace(EncodedStringTable.LookupString(-2032645567), this.CustomSetting5.ToString(EncodedStringTable.LookupString(-2032524594)));
            }

            return s;
        }

        /// <summary>
        /// Repairs values loaded from older or hand-edited profiles.
        /// </summary>
        public void NormalizeSettings()
        {
            // A bottom retract speed of 0 or 1 is treated as unset and copied from
            // ZLiftSpeedRetract. With the defaults, 0 becomes 50.
            if (this.ZLiftSpeedRetractBottom <= 1)
                this.ZLiftSpeedRetractBottom = this.ZLiftSpeedRetract;
            // Turns the stored line separator into Environment.NewLine, so GetLayerOffsets can
            // split the offsets one per line.
            if (this.SLACustomOffsets != null)
                this.SLACustomOffsets = this.SLACustomOffsets.Replace(EncodedStringTable.LookupString(-2032516999), Environment.NewLine);
            if (this.SLACustomOffsetsSupports != null)
                this.SLACustomOffsetsSupports = this.SLACustomOffsetsSupports.Replace(EncodedStringTable.LookupString(-2032516999), Environment.NewLine);
        }

        /// <summary>
        /// Copies this profile for m_target with a new id, not marked default, with nameappend
        /// added to the name, and with custom values moved across by variable name.
        /// </summary>
        public PrintProfile CloneForMachine(Machine m_source, Machine m_target, bool clonedAsUserProfile, string nameappend)
        {
            // MemberwiseClone copies every field; strings and value fields behave as independent
            // copies. customvalues is replaced below, so the clone does not share this profile's
            // list.
            PrintProfile pp = (PrintProfile)this.MemberwiseClone();
            pp.PId = Guid.NewGuid();
            pp.Default = false;
            pp.PName += nameappend;
            pp.PMachineId = m_target.Id;

            // Syncs this source profile first, so its entries carry m_source's current variable
            // names before they are copied. This changes this profile's own list.
            this.SyncCustomValues(m_source);
            pp.customvalues = new List<PrintProfileCustomValues>();

            foreach (PrintProfileCustomValues pv in this.customvalues)
                pp.customvalues.Add(pv.WithCustomValueId(Guid.Empty)); //cleared so to rebuild for other machine.

            // With the ids cleared, a target entry matches by id only if its own Id is also empty,
            // so matching falls back to variable names. Entries whose name exists on m_target keep
            // their value, the rest are dropped, and any missing target values are added with
            // their defaults.
            pp.SyncCustomValues(m_target);

            // User copies are unlocked and editable, with RightsGeneralProperties set to 1. Other
            // copies keep the source's lock and permission flags.
            if (clonedAsUserProfile)
            {
                pp.PCanDelete = true;
                pp.PCanEdit = true;
                pp.PLocked = false;
                pp.RightsGeneralProperties = 1;
            }

            return pp;
        }

        /// <summary>
        /// Reconciles customvalues with the custom values of m_t in two passes. The first keeps
        /// only entries that resolve to one of the machine's values. The second adds entries for
        /// machine values that still have none.
        /// </summary>
        public void SyncCustomValues(Machine m_t)
        {
            List<PrintProfileCustomValues> targetpp = new List<PrintProfileCustomValues>();

            foreach (PrintProfileCustomValues pvsource in this.customvalues)
            {
                // An entry resolves by id first. The variable-name lookup runs only when the id
                // fails and the entry has a non-empty name.
                MachineCustomValues? targetm = m_t.customvalues.FirstOrDefault(a => a.Id.Equals(pvsource.PVCustomValueId));

                if(targetm == null)
                {
                    if (!string.IsNullOrEmpty(pvsource.PVVariableName))
                        targetm = m_t.customvalues.FirstOrDefault(a => a.VVariableName.Equals(pvsource.PVVariableName));
                }

                if (targetm != null)
                {
                    // A resolved entry takes the machine's id and current variable name, so a
                    // match by name also refreshes the stored id. Two entries resolving to the
                    // same machine value are both kept.
                    pvsource.PVCustomValueId = targetm.Id;
                    pvsource.PVVariableName = targetm.VVariableName;
                    targetpp.Add(pvsource);
                }
            }

            // Entries that resolved to nothing are discarded here, together with their stored
            // values.
            this.customvalues = targetpp;

            // Any machine value still without an entry gets a new one holding the machine's
            // default. After this pass every machine value has at least one entry.
            foreach (MachineCustomValues vm in m_t.customvalues)
            {
                PrintProfileCustomValues? pp = this.customvalues.FirstOrDefault(a => a.PVCustomValueId.Equals(vm.Id));

                if (pp == null)
                {
                    pp = new PrintProfileCustomValues()
                    {
                        PVCustomValueId = vm.Id,
                        PVValue = vm.VDefaultValue,
                        PVVariableName = vm.VVariableName
                    };

                    this.customvalues.Add(pp);
                }
            }
        }

        /// <summary>
        /// Maps the enum to a sample count: eight gives 8, four gives 4, two gives 2, and every
        /// other value, including off, gives 1.
        /// </summary>
        public static int GetAntiAliasingSamples(AntiAliasing a)
        {
            if (a == AntiAliasing.eight)
                return 8;
            else if (a == AntiAliasing.four)
                return 4;
            else if (a == AntiAliasing.two)
                return 2;
            return 1;
        }

        /// <summary>
        /// Label for each level, with a shared fallback label for any value not listed.
        /// </summary>
        public static string GetAntiAliasingLabel(AntiAliasing a)
        {
            if (a == AntiAliasing.eight)
                return EncodedStringTable.LookupString(-2032487250);
            else if (a == AntiAliasing.four)
                return EncodedStringTable.LookupString(-2032495740);
            else if (a == AntiAliasing.two)
                return EncodedStringTable.LookupString(-2032444321);
            return EncodedStringTable.LookupString(-2032448853);
        }

        /// <summary>
        /// SLA and DLPSLA machines count bottom layers with SLANrOfBottomLayers. Every other
        /// machine type uses ExposureNrOfBottomLayers.
        /// </summary>
        public int GetBottomLayerCount(MachineType t)
        {
            if (t == MachineType.SLA || t == MachineType.DLPSLA)
            {
                return SLANrOfBottomLayers;
            }

            return this.ExposureNrOfBottomLayers;
        }

        /// <summary>
        /// Reverse of GetAntiAliasingSamples: 0 gives off, 2 gives two, 4 gives four, and any other
        /// number, such as 1, 3, 8 or 16, gives eight.
        /// </summary>
        public static AntiAliasing ParseAntiAliasing(int a)
        {
            if (a == 0)
                return AntiAliasing.off;
            else if (a == 2)
                return AntiAliasing.two;
            else if (a == 4)
                return AntiAliasing.four;
            return AntiAliasing.eight;
        }

        /// <summary>
        /// Microns to millimetres, so 50 gives 0.05.
        /// </summary>
        public float GetLayerThicknessMm()
        {
            return (float)this.LayerThickness / (float)1000;
        }

        /// <summary>
        /// Lists geometry corrections the current rights allow: at most two lines, for Z bleed and
        /// for shrinkage scale, in that order.
        /// </summary>
        public List<string> GetGeometryCorrectionLines(Machine m)
        {
            // Without edit permission, no real values are returned, only the list built by
            // StringUtil.CreateMaskedList.
            if (!PCanEdit)
                return StringUtil.CreateMaskedList(3, 7, 25, '*');

            List<String> cue = new List<String>();

            if (RightsHelper.CanEdit(RightsZBleedCorrection))
                cue.Add(LocalizedStrings.ResourceText1842() + EncodedStringTable.LookupString(-2032513257) + this.ZBleedCorrection.ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032500861));

            // The shrinkage line shows the X, Y and Z factors joined by the same separator text.
            if (RightsHelper.CanEdit(RightsShrinkageCorrection))
                cue.Add(LocalizedStrings.LocalizedText0393() + EncodedStringTable.LookupString(-2032513257) + this.ShrinkageScaleX.ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032513257) + this.ShrinkageScaleY.ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032513257) + this.ShrinkageScaleZ.ToString(EncodedStringTable.LookupString(-2032524594)));

            return cue;
        }

        /// <summary>
        /// Lists pixel corrections the rights allow, in this order: anti-aliasing, dimming, XY
        /// compensation, curve reduction. The list is cut to three lines.
        /// </summary>
        public List<string> GetPixelCorrectionLines(Machine m)
        {
            if (!PCanEdit)
                return StringUtil.CreateMaskedList(3, 7, 25, '*');

            List<String> cue = new List<String>();

            if (RightsHelper.CanEdit(RightsAntiAliasing))
                cue.Add(LocalizedStrings.AntiAliasingText() + EncodedStringTable.LookupString(-2032513257) + PrintProfile.GetAntiAliasingLabel(this.AntiAliasing));

            if (RightsHelper.CanEdit(RightsPixelDimming))
                cue.Add(LocalizedStrings.LocalizedText0372() + EncodedStringTable.LookupString(-2032513257) + this.PixelDimmingPct.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032502504));

            if (RightsHelper.CanEdit(RightsXYCorrection))
                cue.Add(LocalizedStrings.ResourceText1682() + EncodedStringTable.LookupString(-2032513257) + this.XYCompensation.ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032500861));

            if (RightsHelper.CanEdit(RightsCurveReduction))
            {
                // An epsilon of exactly 0 prints a fixed text instead of "0" with a unit.
                if (this.CurveReductionEpsilon == 0)
                    cue.Add(LocalizedStrings.LocalizedText2032495144() + EncodedStringTable.LookupString(-2032645457));
                else
                    cue.Add(LocalizedStrings.LocalizedText2032495144() + EncodedStringTable.LookupString(-2032513257) + this.CurveReductionEpsilon.ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032500861));
            }

            // Only the first three lines are kept. With all four rights granted, the
            // curve-reduction line is dropped.
            if (cue.Count > 3)
                cue = cue.Take(3).ToList();

            return cue;
        }

        /// <summary>
        /// Four main settings for the machine type, cut to three lines. Machine types other than
        /// SLA, DLPSLA and DLP get an empty list.
        /// </summary>
        public List<string> GetExposureSummaryLines(Machine m)
        {
            if (!PCanEdit)
                return StringUtil.CreateMaskedList(3, 7, 25, '*');

            List<String> cue = new List<String>();

            // SLA-type machines show spot size, wall thickness, normal speed and bottom speed. The
            // cap below drops the bottom speed.
            if (m.Type == MachineType.SLA || m.Type == MachineType.DLPSLA)
            {

                // Missing SLA rights return the empty list at once, without the masked
                // placeholder.
                if (!RightsHelper.CanEdit(RightsSla))
                    return cue;

                cue.Add(LocalizedStrings.LocalizedText0853() + EncodedStringTable.LookupString(-2032513257) + this.SLASpotSize.ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032500861));
                cue.Add(LocalizedStrings.LocalizedText0903() + EncodedStringTable.LookupString(-2032513257) + this.SLAWallThickness.ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032500861));
                cue.Add(LocalizedStrings.LocalizedText0823() + EncodedStringTable.LookupString(-2032513257) + this.SLASpeedNormal.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032505747));
                cue.Add(LocalizedStrings.LocalizedText0813() + EncodedStringTable.LookupString(-2032513257) + this.SLASpeedBottom.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032505747));
            }
            else if (m.Type == MachineType.DLP)
            {
                // DLP machines show exposure, bottom exposure, bottom layer count and retract
                // speed. The cap below drops the retract speed.
                if (!RightsHelper.CanEdit(RightsDlp))
                    return cue;

                cue.Add(LocalizedStrings.LocalizedText2032469058() + EncodedStringTable.LookupString(-2032513257) + this.ExposureTime.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032502315));
                cue.Add(LocalizedStrings.LocalizedText2032500420() + EncodedStringTable.LookupString(-2032513257) + this.ExposureTimeBottom.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032502315));
                cue.Add(LocalizedStrings.LocalizedText248() + EncodedStringTable.LookupString(-2032513257) + this.ExposureNrOfBottomLayers.ToString(EncodedStringTable.LookupString(-2032503058)));
                cue.Add(LocalizedStrings.ResourceText2072() + EncodedStringTable.LookupString(-2032513257) + this.ZLiftSpeedRetract.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032505747));
            }

            if (cue.Count > 3)
                cue = cue.Take(3).ToList();

            return cue;
        }

        /// <summary>
        /// Converts XYCompensation to pixels using only the X pixel size.
        /// </summary>
        public int GetXYCompensationPixels(Machine thisMachine)
        {
            Point2F pixelSize = thisMachine.GetPixelSize();

            // Math.Round rounds halves to even: 0.125 / 0.05 = 2.5 gives 2, and 0.175 / 0.05 = 3.5
            // gives 4. Negative offsets give negative pixel counts.
            return (int)Math.Round((double)(this.XYCompensation / pixelSize.X));
        }

        /// <summary>
        /// Same conversion for the bottom-layer offset, again using only the X pixel size.
        /// </summary>
        public int GetXYCompensationBottomPixels(Machine thisMachine)
        {
            Point2F pixelSize = thisMachine.GetPixelSize();
            return (int)Math.Round((double)(this.XYCompensationBottom / pixelSize.X));
        }

        /// <summary>
        /// Number of generated offsets: the first covers startOffset, then one more per step across
        /// the rest of the range.
        /// </summary>
        public static int CalculateAdaptiveLayerCount(float range, float startOffset, float step)
        {
            // A range smaller than the start offset, or a zero step, gives a single offset rather
            // than a division by zero.
            if (range < startOffset || step == 0)
                return 1;

            // Example: range 1.0, start 0.2 and step 0.1 give round(8) + 1 = 9. Rounding absorbs
            // float error such as 7.9999. Range 5, start 0 and step 0.1 would give 51, capped to
            // 20.
            return Math.Min((int)Math.Round((double)((range - startOffset) / step)) + 1, 20);
        }

        /// <summary>
        /// Returns per-line offsets as negative numbers, read from the formula text or generated
        /// from start, range and step. An empty list comes back when formula mode has no text.
        /// </summary>
        public static List<float> GetLayerOffsets(float startOffset, float range, float step, bool useFormula, string formula)
        {
            List<float> result = new List<float>();

            if (useFormula)
            {
                if (string.IsNullOrEmpty(formula))
                    return result;

                // Formula mode reads one value per line. Lines that still fail to parse after
                // cleanup are skipped, so the result can be shorter than the number of lines.
                foreach (string sb in formula.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // A string-table token is removed and commas become dots, so "0,05" parses as
                    // 0.05. NumberStyles.Float also accepts signs and exponents. Every parsed
                    // value is negated, so 0.05 is stored as -0.05.
                    string sbc = sb.Replace(EncodedStringTable.LookupString(-2032500861), string.Empty).Replace(',', '.').Trim();
                    float sbcv = -1;
                    if (float.TryParse(sbc, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out sbcv))
                        result.Add(-sbcv);
                }
            }
            else
            {
                // Generated mode example: start 0.2, range 0.5 and step 0.1 give 4 offsets: -0.1,
                // -(0.1 + 0.05) = -0.15, -0.1 and -0.1.
                int intcount = CalculateAdaptiveLayerCount(range, startOffset, step);

                for (int i = 0; i < intcount; i++)
                {
                    if (i == 0)
                        result.Add(-startOffset / 2);
                    else if (i == 1)
                        result.Add(-(startOffset / 2 + step / 2));
                    else
                        result.Add(-step);
                }
            }

            return result;
        }

        /// <summary>
        /// Draws a horizontal ruler of the offsets from GetLayerOffsets. Each offset ends at a
        /// coloured tick with a dimension line and a value label; the area left of x = imgheigth is
        /// kept clear.
        /// </summary>
        public static SKBitmap RenderThicknessRuler(int imgwidth, int imgheigth, float startOffset, float range, float step, bool showStartLine, bool useFormula, string formula)
        {
            SKBitmap result = DrawingHelpers.CreateBlankBitmap(imgwidth, imgheigth);

            List<float> values = GetLayerOffsets(startOffset, range, step, useFormula, formula);

            using (SKCanvas canvas = new SKCanvas(result))
            {
                using (SKPaint paintc = new SKPaint())
                {
                    paintc.Style = SKPaintStyle.Fill;                    
                    paintc.Color = new SKColor(230, 230, 230);
                    // The grey panel is drawn from x = imgheigth, using the x, y, width, height
                    // overload of DrawRect.
                    canvas.DrawRect(imgheigth, 0, imgwidth, imgheigth, paintc);

                    paintc.Color = new SKColor(200, 200, 200);
                    DrawingHelpers.DrawCenteredLabel(canvas, paintc, new SKPoint(imgwidth / 2, imgheigth / 4), LocalizedStrings.LocalizedText0012());
                    DrawingHelpers.DrawCenteredLabel(canvas, paintc, new SKPoint(imgwidth / 4, imgheigth / 4), LocalizedStrings.LocalizedText0012());
                    DrawingHelpers.DrawCenteredLabel(canvas, paintc, new SKPoint(3 * imgwidth / 4, imgheigth / 4), LocalizedStrings.LocalizedText0012());
                }

                using (SKPaint paint5 = new SKPaint())
                {
                    paint5.Style = SKPaintStyle.Stroke;

                    if (showStartLine)
                    {
                        paint5.Color = SKColors.SkyBlue;
                        paint5.StrokeWidth = 4f;
                        // The optional blue start line marks x = imgheigth, where the first offset
                        // begins.
                        canvas.DrawLine(imgheigth, 0, imgheigth, imgheigth, paint5);
                    }

                    if (values.Count > 0)
                    {
                        List<float> totals = new List<float>();
                        float total = 0;

                        // Offsets are negative, so negating them and summing gives increasing
                        // positive distances: -0.1, -0.15, -0.1 gives 0.1, 0.25, 0.35.
                        for (int q = 0; q < values.Count; q++)
                        {
                            total += values[q] * -1f;
                            totals.Add(total);
                        }

                        // The whole sum is stretched over imgwidth - 2 × imgheigth pixels. For
                        // width 400, height 50 and sum 0.45, the scale is 300 / 0.45 ≈ 666.7 px
                        // per unit.
                        float scale = (imgwidth - imgheigth - imgheigth) / totals[values.Count - 1];
                        float previous = imgheigth;

                        for (int i = 0; i < values.Count; i++)
                        {
                            // Tick position: with the numbers above, a total of 0.1 lands at 50 +
                            // 66.7 ≈ 116.7. The first tick is red and the others orange.
                            float x = imgheigth + totals[i] * scale;
                            paint5.Color = i == 0 ? SKColors.Red : SKColors.Orange;
                            paint5.StrokeWidth = 4f;
                            canvas.DrawLine(x, 0, x, imgheigth, paint5);
                            paint5.StrokeWidth = 1f;
                            paint5.Color = SKColors.Black;
                            DrawingHelpers.MeasureTextBounds(ColorPalette.GetFont(EncodedStringTable.LookupString(-2032500861)), EncodedStringTable.LookupString(-2032500861));
                            DrawingHelpers.DrawDimensionLine(canvas, new SKPoint(previous, imgheigth / 2), new SKPoint(x, imgheigth / 2), null);
                            paint5.StrokeWidth = 1;
                            // The label shows each offset as a positive number, centred between
                            // the previous tick and this one.
                            string ssv = (-1f * values[i]).ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032500861);
                            DrawingHelpers.DrawCenteredLabel(canvas, paint5, new SKPoint((previous + x) * 0.5f, 0.75f * imgheigth), ssv);
                            previous = x;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// FileMode.Create overwrites any existing file of that name. The same path is returned so
        /// callers can chain on it.
        /// </summary>
        public string SaveToFile(string filename)
        {
            using (FileStream file = new FileStream(filename, FileMode.Create))
            {
                this.WriteXml(file);
            }

            return filename;
        }

        /// <summary>
        /// Serializes the whole profile as XML to the given stream, using the writer settings from
        /// XmlAndTextHelper. Only public read/write properties are written.
        /// </summary>
        public void WriteXml(System.IO.Stream file)
        {
            XmlSerializer xmlSerializer =
                        new XmlSerializer(typeof(PrintProfile));

            using (XmlWriter writer = XmlWriter.Create(file, XmlAndTextHelper.CreateWriterSettings()))
            {
                xmlSerializer.Serialize(writer, this);
            }
        }

        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars lists with '-', so "a/b"
        /// becomes "a-b". No extension is added.
        /// </summary>
        public string GetSafeFileName()
        {
            string filename = this.PName;

            foreach (char c in Path.GetInvalidFileNameChars())
                filename = filename.Replace(c, '-');

            return filename;
        }

        /// <summary>
        /// Renders the preview from this profile's own colour, thickness and layer-mode fields.
        /// </summary>
        public SKBitmap RenderPreview(int size)
        {
            return RenderLayerPreview(size, Color, LayerThickness, LayerMode, AdaptiveLayerThicknessMin, AdaptiveLayerThicknessMax);
        }

        public SKColor GetBackgroundColor()
        {
            return DrawingHelpers.ParseColor(Color);
        }

        /// <summary>
        /// Square icon of size i in the profile colour, for IThumbnailProvider.
        /// </summary>
        public SKBitmap GetThumbnail(int i)
        {
            return DrawingHelpers.CreateShapeIcon(GetBackgroundColor(), i, i, false);
        }

        /// <summary>
        /// Draws a size × size card in three layers. First a gradient background with a watermark.
        /// Then the thickness text for the layer mode and a coloured side strip for non-default
        /// modes. Finally an optional badge, plus icons for default and read-only profiles.
        /// </summary>
        public SKBitmap RenderLayerPreview(int size, string overridecolor, float layerThickness, FLayerMode layerMode, float adaptiveLayerThicknessMin, float adaptiveLayerThicknessMax)
        {
            SKBitmap result = DrawingHelpers.CreateBlankBitmap(size, size);

            using (SKCanvas canvas = new SKCanvas(result))
            {
                SKColor c1 = DrawingHelpers.ParseColor(overridecolor);
            
                // A colour with all three channels below 10 is brightened by 40 before use, so the
                // darker text and watermark derived from it stay visible.
                if (c1.Red < 10)
                {
                    if (c1.Green < 10 && c1.Blue < 10)
                        c1 = DrawingHelpers.Brighten(c1, 40);
                }

                canvas.Clear(c1);

                using (SKPaint paintBackground = new SKPaint())
                {
                    // Diagonal gradient from the base colour to a version offset by 40 per
                    // channel. The rectangle is one pixel larger than the bitmap on each side.
                    paintBackground.Shader = SKShader.CreateLinearGradient(
                            start: new SKPoint(0, 0),
                            end: new SKPoint(size, size),
                            colors: new[] { c1, DrawingHelpers.OffsetChannels(c1, 40) },
                            colorPos: new float[] { 0, 1 },
                            mode: SKShaderTileMode.Repeat);
                    canvas.DrawRect(0, 0, size + 1, size + 1, paintBackground);
                }

                // Ten percent of the size is used as text margin, so size 100 gives a 10-pixel
                // margin.
                int margin = size / 10;
                string watermark = EncodedStringTable.LookupString(-2032645472);
                // The watermark fills the bottom quarter. A badge, if present, is drawn later over
                // the same rectangle and hides it.
                DrawingHelpers.DrawFittedText(canvas, watermark, ColorPalette.GetFont(watermark), DrawingHelpers.OffsetChannels(c1, -20), new SKRect(0, size * 3 / 4, size, size), margin, true);

                SKColor textColor = DrawingHelpers.OffsetChannels(c1, -40);

                // The adaptive mode prints min in the top 3/8 and max in the next 3/8. With
                // integer maths at size 100, these bands are 0–37 and 37–75.
                if (layerMode == FLayerMode.AdaptiveOnSurfaceAngle)
                {
                    string minText = adaptiveLayerThicknessMin.ToString(EncodedStringTable.LookupString(-2032503058));
                    string maxText = adaptiveLayerThicknessMax.ToString(EncodedStringTable.LookupString(-2032503058));
                    DrawingHelpers.DrawFittedText(canvas, minText, ColorPalette.GetFont(minText), textColor, new SKRect(0, 0, size, size * 3 / 8), margin, true);
                    DrawingHelpers.DrawFittedText(canvas, maxText, ColorPalette.GetFont(maxText), textColor, new SKRect(0, size * 3 / 8, size, size * 6 / 8), margin, true);
                }
                else if (layerMode == FLayerMode.Formula)
                {
                    string thicknessText = layerThickness.ToString(EncodedStringTable.LookupString(-2032503058));
                    string label = EncodedStringTable.LookupString(-2032645451);
                    DrawingHelpers.DrawFittedText(canvas, label, ColorPalette.GetFont(label), textColor, new SKRect(0, 0, size, size * 3 / 8), margin, true);
                    DrawingHelpers.DrawFittedText(canvas, thicknessText, ColorPalette.GetFont(thicknessText), textColor, new SKRect(0, size * 3 / 8, size, size * 6 / 8), margin, true);
                }
                else if (layerMode == FLayerMode.DataTable)
                {
                    string bottomText = EncodedStringTable.LookupString(-2032645495);
                    string topText = EncodedStringTable.LookupString(-2032509181);
                    DrawingHelpers.DrawFittedText(canvas, topText, ColorPalette.GetFont(topText), textColor, new SKRect(0, 0, size, size * 3 / 8), margin, true);
                    DrawingHelpers.DrawFittedText(canvas, bottomText, ColorPalette.GetFont(bottomText), textColor, new SKRect(0, size * 3 / 8, size, size * 6 / 8), margin, true);
                }
                else
                {
                    string thicknessText = layerThickness.ToString(EncodedStringTable.LookupString(-2032503058));
                    DrawingHelpers.DrawFittedText(canvas, thicknessText, ColorPalette.GetFont(thicknessText), textColor, new SKRect(0, 0, size, size * 3 / 4), margin, true);
                }

                // A transparent start colour means no strip. Only the three special modes set
                // strip colours.
                SKColor stripStart = SKColors.Transparent;
                SKColor stripEnd = SKColors.Transparent;

                if (layerMode == FLayerMode.AdaptiveOnSurfaceAngle)
                {
                    stripStart = SKColors.LawnGreen;
                    stripEnd = SKColors.Red;
                }
                else if (layerMode == FLayerMode.Formula)
                {
                    stripStart = SKColors.SkyBlue;
                    stripEnd = SKColors.DeepSkyBlue;
                }
                else if (layerMode == FLayerMode.DataTable)
                {
                    stripStart = SKColors.Yellow;
                    stripEnd = SKColors.YellowGreen;
                }

                if (stripStart != SKColors.Transparent)
                {
                    // The strip is a tenth of the size but never narrower than 5 px: size 100
                    // gives 10 and size 40 gives 5.
                    int boundwidth = Math.Max(5, size / 10);

                    using (SKPaint paintStrip = new SKPaint())
                    {
                        paintStrip.Style = SKPaintStyle.Fill;
                        paintStrip.Shader = SKShader.CreateLinearGradient(
                            start: new SKPoint(0, 0),
                            end: new SKPoint(0, size),
                            colors: new[] { stripStart, stripEnd },
                            colorPos: new float[] { 0, 1 },
                            mode: SKShaderTileMode.Repeat);
                        // The strip is drawn along the right edge with the x, y, width, height
                        // overload, then outlined on its left side with a black line.
                        canvas.DrawRect(size - boundwidth, 0, boundwidth, size, paintStrip);
                    }

                    using (SKPaint paintLine = new SKPaint())
                    {
                        paintLine.Color = SKColors.Black;
                        paintLine.IsAntialias = true;
                        canvas.DrawLine(size - boundwidth, 0, size - boundwidth, size, paintLine);
                    }
                }

                if (!string.IsNullOrEmpty(PBadge))
                {
                    SKColor badgeBackground = DrawingHelpers.ParseColor(PBadgeBgColor);
                    SKColor badgeText = DrawingHelpers.ParseColor(PBadgeTextColor);
                    string badge = PBadge.Trim();
                    // The badge takes the bottom quarter: y from 75 to 100 at size 100.
                    SKRect badgeRect = new SKRect(0, size * 3 / 4, size, size);

                    using (SKPaint paintBadge = new SKPaint())
                    {
                        paintBadge.Style = SKPaintStyle.Fill;
                        paintBadge.Color = badgeBackground;
                        canvas.DrawRect(badgeRect, paintBadge);
                    }

                    using (SKPaint paintLine = new SKPaint())
                    {
                        paintLine.Color = SKColors.Black;
                        paintLine.IsAntialias = true;
                        canvas.DrawLine(0, size * 3 / 4, size, size * 3 / 4, paintLine);
                    }

                    DrawingHelpers.DrawFittedText(canvas, badge, ColorPalette.GetFont(badge), badgeText, badgeRect, margin, true);
                }

                if (Default)
                {
                    using (SKPaint paintIcon = new SKPaint())
                    {
                        paintIcon.IsAntialias = true;
                        paintIcon.FilterQuality = SKFilterQuality.High;
                        SKBitmap icon = IconCache.GetIcon(typeof(StarShape), null);
                        // The star icon goes in the top-right corner with a 3 px inset, sized by
                        // the cached icon bitmap.
                        SKRect iconRect = new SKRect(size - icon.Width - 3, 3, size - 3, 3 + icon.Height);
                        canvas.DrawBitmap(icon, iconRect, null);
                    }
                }

                if (!PCanEdit)
                {
                    using (SKPaint paintIcon = new SKPaint())
                    {
                        paintIcon.IsAntialias = true;
                        paintIcon.FilterQuality = SKFilterQuality.High;
                        SKBitmap icon = IconCache.GetIcon(typeof(ArcIconDrawing2), null);
                        // Non-editable profiles get the other icon in the top-left corner, also
                        // with a 3 px inset.
                        SKRect iconRect = new SKRect(3, 3, icon.Width + 3, 3 + icon.Height);
                        canvas.DrawBitmap(icon, iconRect, null);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Draws a side-view diagram of the lift cycle: a hatched part hanging from a head over a
        /// plate and vat, with labelled arrows for lift and retract distances and speeds. Two-stage
        /// mode splits each arrow into fast and slow parts.
        /// </summary>
        public static SKBitmap RenderGridBitmap(
            int imgwidth, int imgheight,
            SKColor fillColor,
            SKColor lineColor,
            bool twoStage,
            float liftDistance,
            float liftDistanceFast,
            float retractDistanceSlow,
            float retractDistanceFast,
            float liftSpeed,
            float liftSpeedFast,
            float retractSpeed,
            float retractSpeedFast,
            bool compact)
        {
            SKBitmap s = DrawingHelpers.CreateBlankBitmap(imgwidth, imgheight);

            using (SKCanvas c = new SKCanvas(s))
            {
                c.Clear(SKColors.White);

                // Fixed layout in pixels: the head is 15 high, the part and plate are 60 wide, and
                // 10 is the base unit for plate and vat heights.
                int top = 15;
                int w = 60;
                int unit = 10;

                using (SKPaint p = new SKPaint())
                {
                    p.Style = SKPaintStyle.Stroke;
                    p.IsAntialias = true;
                    p.StrokeWidth = 4;
                    p.Color = lineColor;

                    // The hatch runs between x = 20 and x = 40. With a height of 200 it stops at y
                    // = 100, or at 50 in compact mode.
                    int gridStep = w / 3;
                    int gridRight = 2 * gridStep;
                    int lastY = 0;
                    int gridBottom = s.Height / 2;

                    if (compact)
                        gridBottom /= 2;

                    // Crosses are drawn every 20 px from y = 15. For height 200 the starts are 15,
                    // 35, 55, 75 and 95, so lastY ends at 115 and the side lines run down to 120.
                    for (int y = top; y < gridBottom; y += gridStep)
                    {
                        c.DrawLine(gridStep, y, gridRight, y + gridStep, p);
                        c.DrawLine(gridRight, y, gridStep, y + gridStep, p);
                        lastY = y + gridStep;
                    }

                    c.DrawLine(gridStep, top, gridStep, lastY + 5, p);
                    c.DrawLine(gridRight, top, gridRight, lastY + 5, p);
                }

                SKPoint[] plate = new SKPoint[]
                {
                    new SKPoint(0, s.Height - 2 * unit),
                    new SKPoint(0, s.Height - unit),
                    new SKPoint(w, s.Height - unit),
                    new SKPoint(w, s.Height - 2 * unit)
                };
                DrawingHelpers.DrawShapeFill(c, plate, lineColor, true, true);

                SKPoint[] head = new SKPoint[]
                {
                    new SKPoint(0, 0),
                    new SKPoint(0, top),
                    new SKPoint(w, top),
                    new SKPoint(w / 2, top / 2),
                    new SKPoint(w / 2, 0)
                };
                DrawingHelpers.DrawShapeFill(c, head, fillColor, true, true);

                SKPoint[] vat = new SKPoint[]
                {
                    new SKPoint(0, s.Height - unit),
                    new SKPoint(0, s.Height),
                    new SKPoint(w + unit, s.Height),
                    new SKPoint(w + unit, s.Height - 3 * unit),
                    new SKPoint(w, s.Height - 3 * unit),
                    new SKPoint(w, s.Height - unit)
                };
                DrawingHelpers.DrawShapeFill(c, vat, fillColor, true, true);

                // Both arrows sit at x = width / 2 + 30. They run between the plate top (height -
                // 10) and the head bottom (y = 15).
                SKPoint pointBottom = new SKPoint(s.Width / 2 + w / 2, s.Height - unit);
                SKPoint pointTop = new SKPoint(s.Width / 2 + w / 2, top);

                SKColor liftColorFast = ColorPalette.GetAccentColor();
                SKColor liftColor = DrawingHelpers.OffsetChannels(liftColorFast, 40);
                SKColor retractColorSlow = SKColors.OrangeRed;
                SKColor retractColor = SKColors.Orange;
                ColorPalette.WithOpacity(0.3f);

                using (SKPaint paintDash = new SKPaint())
                {
                    paintDash.Style = SKPaintStyle.Stroke;
                    paintDash.StrokeWidth = 1;
                    paintDash.Color = SKColors.DarkGray;
                    paintDash.IsAntialias = true;
                    paintDash.PathEffect = SKPathEffect.CreateDash(new float[] { 3, 3 }, 0);

                    int half = unit / 2;
                    // Dashed guides connect the vat edge and the head edge to the arrow column.
                    c.DrawLine(w + half + unit, s.Height - unit, pointTop.X - 2 * half, s.Height - unit, paintDash);
                    c.DrawLine(w + half, top, pointTop.X - 2 * half, top, paintDash);
                }

                // In two-stage mode each move is split where the fast part ends, in proportion to
                // its share of the total distance.
                if (twoStage)
                {
                    float liftTotal = liftDistanceFast + liftDistance;
                    // Example: height 200 gives a span of 200 - 10 - 15 = 175. Fast 2 and slow 3
                    // give 2 / 5 × 175 = 70, so the split sits at y = 85.
                    SKPoint liftSplit = new SKPoint(s.Width / 2 + w / 2, top + (int)(liftDistanceFast / liftTotal * (s.Height - unit - top)));
                    DrawingHelpers.DrawDimensionLabel(c, pointBottom, liftSplit, liftColor, liftSpeed, liftDistance, false);
                    DrawingHelpers.DrawDimensionLabel(c, liftSplit, pointTop, liftColorFast, liftSpeedFast, liftDistanceFast, false);

                    float retractTotal = retractDistanceFast + retractDistanceSlow;
                    SKPoint retractSplit = new SKPoint(s.Width / 2 + w / 2, top + (int)(retractDistanceFast / retractTotal * (s.Height - unit - top)));
                    DrawingHelpers.DrawDimensionLabel(c, pointTop, retractSplit, retractColor, retractSpeedFast, retractDistanceFast, true);
                    DrawingHelpers.DrawDimensionLabel(c, retractSplit, pointBottom, retractColorSlow, retractSpeed, retractDistanceSlow, true);
                }
                else
                {
                    // In single-stage mode both arrows span the full gap and both labels use
                    // liftDistance. The retract distance parameters are not shown.
                    DrawingHelpers.DrawDimensionLabel(c, pointBottom, pointTop, liftColor, liftSpeed, liftDistance, false);
                    DrawingHelpers.DrawDimensionLabel(c, pointTop, pointBottom, retractColor, retractSpeed, liftDistance, true);
                }
            }

            return s;
        }

        /// <summary>
        /// Shows one white ellipse edge on black, with Skia anti-aliasing either on or off. The
        /// ellipse is centred on the bottom-right corner with radii equal to the image size, so
        /// only its top-left quarter lands in the bitmap. The sample count of the enum does not
        /// change the picture.
        /// </summary>
        public static SKBitmap RenderAntiAliasingSample(AntiAliasing AntiAliasing, int imgwidth, int imgheigth)
        {
            SKBitmap result = DrawingHelpers.CreateBlankBitmap(imgwidth, imgheigth);

            using (SKCanvas mbwAA = new SKCanvas(result))
            {
                mbwAA.Clear(SKColors.Black);

                using (SKPaint paintAA = new SKPaint())
                {
                    paintAA.IsAntialias = AntiAliasing != AntiAliasing.off;
                    paintAA.Color = SKColors.White;
                    paintAA.Style = SKPaintStyle.Fill;
                    mbwAA.DrawOval(imgwidth + 0, imgheigth + 0, imgwidth, imgheigth, paintAA);
                }
            }

            return result;
        }

        /// <summary>
        /// Draws a fixed three-segment curve, the green chord from its first to its last point, and
        /// a red line from the peak to the nearest point on the chord, with a text label. The red
        /// line shows the deviation that curve reduction measures.
        /// </summary>
        public static SKBitmap RenderCurveDiagram(int imgwidth, int imgheigth)
        {
            SKBitmap result = DrawingHelpers.CreateBlankBitmap(imgwidth, imgheigth);

            using (SKCanvas mbwNon = new SKCanvas(result))
            {
                mbwNon.Clear(SKColors.White);

                using (SKPaint paintNon = new SKPaint())
                {
                    paintNon.IsAntialias = true;
                    paintNon.Color = SKColors.White;
                    paintNon.Style = SKPaintStyle.Fill;

                    SKPoint low = new SKPoint((int)((float)3), (int)((float)imgheigth - 3));
                    SKPoint m = new SKPoint((int)((float)imgwidth / 3), (int)3);
                    SKPoint mid = new SKPoint((int)((float)4 * imgwidth / 5), (int)((float)imgheigth - 5));
                    SKPoint high = new SKPoint((int)((float)imgwidth - 3), (int)((float)imgheigth / 2));

                    List<SKPoint> points = new List<SKPoint>();
                    points.Add(low);
                    points.Add(m);
                    points.Add(mid);
                    points.Add(high);

                    for (int q = 0; q < points.Count - 1; q++)
                    {
                        paintNon.StrokeWidth = 1;
                        paintNon.Color = SKColors.Black;
                        mbwNon.DrawLine(points[q], points[q + 1], paintNon);
                    }

                    paintNon.Color = SKColors.Green;
                    paintNon.StrokeWidth = 3;
                    mbwNon.DrawLine(low, high, paintNon);

                    paintNon.Color = SKColors.Red;
                    paintNon.StrokeWidth = 2;

                    // Closest point on the low–high segment to the peak m, which gives the red
                    // deviation line.
                    Point2F c = GeometryHelpers2.ClosestPointOnSegment(
                        new Point2F(low.X, low.Y),
                        new Point2F(high.X, high.Y),
                        new Point2F(m.X, m.Y));

                    SKPoint skpD = new SKPoint(c.X, c.Y);

                    mbwNon.DrawLine(m, skpD, paintNon);
                    SKPoint skpDT = new SKPoint(m.X + 5, m.Y + 10);
                    mbwNon.DrawText(EncodedStringTable.LookupString(-2032645474), skpDT, paintNon);
                }
            }

            return result;
        }

        /// <summary>
        /// Draws a highlighted half-ellipse hanging from the top centre. When value is non-zero, it
        /// is 5 px shorter and gets a red outline at full height, so the image shows the change.
        /// </summary>
        public static SKBitmap RenderRoundIndicator(float value, int imgwidth, int imgheigth)
        {
            int rszw = 5;

            if (value == 0)
                rszw = 0;

            SKBitmap result = DrawingHelpers.CreateBlankBitmap(imgwidth, imgheigth);

            using (SKCanvas canvasDest = new SKCanvas(result))
            {
                canvasDest.Clear(SKColors.White);

                using (SKPaint paintDest = new SKPaint())
                {
                    paintDest.IsAntialias = true;
                    paintDest.Color = ColorPalette.GetHighlightColor();
                    paintDest.Style = SKPaintStyle.Fill;
                    // DrawOval takes centre (imgwidth / 2, 0) and radii, so only the lower half of
                    // the ellipse is visible.
                    canvasDest.DrawOval(imgwidth / 2, 0, imgwidth / 2, imgheigth - 5 - rszw, paintDest);

                    paintDest.Style = SKPaintStyle.Stroke;
                    paintDest.Color = SKColors.Black;
                    paintDest.StrokeWidth = 1;
                    canvasDest.DrawOval(imgwidth / 2, 0, imgwidth / 2, imgheigth - 5 - rszw, paintDest);

                    if (rszw > 0)
                    {
                        paintDest.Color = SKColors.Red;
                        paintDest.StrokeWidth = 1;
                        canvasDest.DrawOval(imgwidth / 2, 0, imgwidth / 2, imgheigth - 5, paintDest);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Draws an isometric block. When any scale differs from 1, the block is grown or shrunk by
        /// a fixed 3 px on each changed axis and a red outline shows the unscaled block.
        /// </summary>
        public static SKBitmap RenderLayerArrows(int imgwidth, int imgheigth, float depthScale, float widthScale, float heightScale)
        {
            SKBitmap result = DrawingHelpers.CreateBlankBitmap(imgwidth, imgheigth);

            using (SKCanvas canvas = new SKCanvas(result))
            {
                canvas.Clear(SKColors.White);

                // All block dimensions come from the image height, not the width. For height 60
                // the block is 30 wide, 30 deep and 20 high.
                float centerX = imgwidth / 2f;
                float baseY = imgheigth - 2;
                float height = imgheigth / 3f;
                float width = imgheigth / 2f;
                float depth = imgheigth / 2f;

                float refCenterX = imgwidth / 2f;
                float refBaseY = imgheigth - 2;
                float refHeight = imgheigth / 3f;
                float refWidth = imgheigth / 2f;
                float refDepth = imgheigth / 2f;

                if (widthScale == 1 && depthScale == 1 && heightScale == 1)
                {
                    DrawingHelpers.DrawIsometricBlock(canvas, ColorPalette.GetHighlightColor(), centerX, baseY, width, depth, height, true);
                    DrawingHelpers.DrawIsometricBlock(canvas, SKColors.Black, centerX, baseY, width, depth, height, false);
                }
                else
                {
                    // Only the direction of each scale matters: 1.02 and 1.5 both add 3 px, and
                    // 0.98 subtracts 3 px.
                    if (widthScale != 1)
                    {
                        if (widthScale > 1)
                            width += 3;
                        else
                            width -= 3;
                    }

                    if (depthScale != 1)
                    {
                        if (depthScale > 1)
                            depth += 3;
                        else
                            depth -= 3;
                    }

                    if (heightScale != 1)
                    {
                        if (heightScale > 1)
                            height += 3;
                        else
                            height -= 3;
                    }

                    DrawingHelpers.DrawIsometricBlock(canvas, ColorPalette.GetHighlightColor(), centerX, baseY, width, depth, height, true);
                    DrawingHelpers.DrawIsometricBlock(canvas, SKColors.Black, centerX, baseY, width, depth, height, false);
                    DrawingHelpers.DrawIsometricBlock(canvas, SKColors.Red, refCenterX, refBaseY, refWidth, refDepth, refHeight, false);
                }
            }

            return result;
        }

        /// <summary>
        /// Estimates a print's duration in milliseconds as the sum of lift, exposure and retract
        /// time for each layer. Off and rest times are not included.
        /// </summary>
        public int EstimateTotalTime(int layers)
        {
            int total = 0;

            for (int i = 0; i < layers; i++)
            {
                if (i < ExposureNrOfBottomLayers)
                {
                    // Bottom layers use the bottom lift speed and exposure, but still the normal
                    // ZLiftDistance. With distance 5 and speed 50 per minute, 1000 × 5 / (50 / 60)
                    // = 6000 ms.
                    total += (int)(1000f * ZLiftDistance / (ZLiftSpeedBottom / 60d));
                    total += ExposureTimeBottom;
                    // A bottom retract speed of 0 falls back to ZLiftSpeedRetract.
                    float retractSpeed = ZLiftSpeedRetractBottom == 0 ? ZLiftSpeedRetract : ZLiftSpeedRetractBottom;
                    total += (int)(1000f * ZLiftDistance / (retractSpeed / 60d));
                }
                else
                {
                    // A normal layer with the defaults costs 6000 + 4000 + 6000 = 16000 ms.
                    total += (int)(1000f * ZLiftDistance / (ZLiftSpeed / 60d));
                    total += ExposureTime;
                    total += (int)(1000f * ZLiftDistance / (ZLiftSpeedRetract / 60d));
                }
            }

            return total;
        }

        /// <summary>
        /// Formats the estimate as hours and minutes, as minutes only, or as seconds only. Seconds
        /// are dropped once the time reaches a full minute.
        /// </summary>
        public string FormatPrintTime(Machine m, int layers)
        {
            int totalSeconds = EstimatePrintSeconds(m, layers);
            int totalMinutes = totalSeconds / 60;
            int seconds = totalSeconds % 60;
            // Example: 7384 s gives 123 minutes, which is 2 hours and 3 minutes. 1718 s gives 28
            // minutes, and the 38 seconds are not shown.
            int minutes = totalMinutes % 60;
            int hours = totalMinutes / 60;

            if (hours > 0)
                return EncodedStringTable.LookupString(-2032645481) + hours.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText116() + EncodedStringTable.LookupString(-2032513257) + minutes.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText128();

            if (hours <= 0 && totalMinutes > 0)
                return minutes.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText128();

            return seconds.ToString() + EncodedStringTable.LookupString(-2032645400);
        }

        /// <summary>
        /// Hours and minutes, each formatted with the same format string. Hours are not wrapped at
        /// 24, so 1500 minutes gives 25 hours and 0 minutes.
        /// </summary>
        public string FormatPrintTimeShort(Machine m, int layers)
        {
            int totalSeconds = EstimatePrintSeconds(m, layers);
            int totalMinutes = totalSeconds / 60;
            int minutes = totalMinutes % 60;

            return (totalMinutes / 60).ToString(EncodedStringTable.LookupString(-2032645377)) + EncodedStringTable.LookupString(-2032513792) + minutes.ToString(EncodedStringTable.LookupString(-2032645377));
        }

        /// <summary>
        /// Returns whole seconds. The override flag or a non-DLP machine gives layers ×
        /// AverageLayerTime; DLP machines sum exposure, off, lift and retract time per layer.
        /// </summary>
        public int EstimatePrintSeconds(Machine m, int layers)
        {
            int total = 0;

            if (AverageLayerTimeAsOverridePrintTime)
            {
                total = layers * AverageLayerTime;
            }
            else if (m.Type == MachineType.DLP)
            {
                for (int i = 0; i < layers; i++)
                {
                    if (i < ExposureNrOfBottomLayers)
                    {
                        total += ExposureTimeBottom;
                        total += ExposureOffTimeBetweenLayersBottom;
                        // This branch uses the bottom lift distance, where EstimateTotalTime uses
                        // ZLiftDistance. With the defaults, a bottom layer costs 10000 + 1000 +
                        // 6000 + 6000 = 23000 ms.
                        int liftTime = (int)(ZLiftDistanceBottom / ZLiftSpeedBottom * 60000f);
                        float retractSpeed = ZLiftSpeedRetractBottom == 0 ? ZLiftSpeedRetract : ZLiftSpeedRetractBottom;
                        int retractTime = (int)(ZLiftDistanceBottom / retractSpeed * 60000f);
                        total += liftTime;
                        total += retractTime;
                    }
                    else
                    {
                        // A normal layer with the defaults costs 4000 + 1000 + 6000 + 6000 = 17000
                        // ms. For 100 layers with 3 bottom layers: 3 × 23000 + 97 × 17000 =
                        // 1718000 ms.
                        total += ExposureTime;
                        total += ExposureOffTimeBetweenLayers;
                        int liftTime = (int)(ZLiftDistance / ZLiftSpeed * 60000f);
                        int retractTime = (int)(ZLiftDistance / ZLiftSpeedRetract * 60000f);
                        total += liftTime;
                        total += retractTime;
                    }
                }
            }
            else
            {
                total = layers * AverageLayerTime;
            }

            // Integer division drops leftover milliseconds, so 1718000 ms gives 1718 s and 999 ms
            // gives 0.
            return total / 1000;
        }
    }

    #endregion
}

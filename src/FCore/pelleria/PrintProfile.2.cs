/*
 * Holds a print profile: the layer, exposure, lift, post-processing and SLA path settings for one
 * machine, plus values for that machine's custom variables. It turns these settings into formula
 * parameters, token-replaced text, print time estimates, summary lines filtered by user rights,
 * and SkiaSharp preview bitmaps. SyncCustomValues keeps the custom values aligned with a Machine;
 * the constructor and CloneForMachine call it before the list is read. BuildExposureParameters
 * finds the machine by PMachineId in the global settings and pairs its custom definitions with
 * this profile's values. Times are stored in milliseconds and layer thickness in microns, and the
 * outputs convert them to seconds and millimetres where needed. Profiles are written as XML
 * through XmlSerializer.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace FCore.pelleria
{
    /// <summary>
    /// the print profile defines all parameters to create a working gcode. 
    /// It also has the estimates for exposure times. Each machine can have 
    /// as many different print profiles as you want.
    /// </summary>
    [System.Serializable]
    [Localized("PrintProfiles")]
    public sealed class PrintProfile : ProfileBase, IPrintProfile
    {
        /// <summary>
        /// Builds a new editable profile for the given machine and fills in working defaults. The
        /// machine must not be null, because SyncCustomValues reads its customvalues list and the
        /// Id is copied from it.
        /// </summary>
        public PrintProfile(Machine machine)
        {
            // The list must exist before SyncCustomValues runs, because that method walks it. On
            // this empty list the sync has nothing to relink, so it adds one entry per machine
            // custom value, each holding the machine's VDefaultValue.
            customvalues = new List<PrintProfileCustomValues>();

            Machine tmp = machine;
            SyncCustomValues(tmp);

            // The default name and currency come from resource strings, so they follow the
            // application's resources and are not literals.
            this.PName = ResourceStrings.GetString(1582484258);
            this.PMachineId = machine.Id;
            // Each new profile gets a fresh Guid. GetDisplayName falls back to this Guid when no
            // name is set.
            this.PId = Guid.NewGuid();
            this.PCanEdit = true;
            this.PCanExport = true;
            this.PCanDelete = true;
            this.PCanCopy = true;
            // LayerThickness is in microns; GetLayerThicknessMm and the exposure table divide it
            // by 1000, so 50 becomes 0.05 mm.
            this.LayerThickness = 50;
            this.Cost = 50;
            this.Density = 1;
            this.CostCurrency = ResourceStrings.GetString(1582484434);
            // Exposure and off times are in milliseconds: 4000 is 4 s for normal layers and 10 *
            // 1000 is 10 s for bottom layers. BuildExposureParameters and ReplaceTokens divide by
            // 1000 to get seconds.
            this.ExposureTime = 4000;
            this.ExposureNrOfBottomLayers = 3;
            this.ExposureOffTimeBetweenLayers = 1000;
            this.ExposureOffTimeBetweenLayersBottom = 1000;
            this.ExposureTimeBottom = 10 * 1000;
            this.AverageLayerTime = 14 * 1000;
            // Lift speeds are per minute. The time estimates compute distance / speed * 60000 ms,
            // so a 5 distance at speed 50 costs 6000 ms per move.
            this.ZLiftSpeed = 50;
            this.ZLiftSpeedBottom = 50;
            this.ZLiftSpeedRetract = 50;
            this.ZLiftSpeedRetractBottom = 50;
            this.ZLiftDistance = 5;
            this.ZLiftDistanceBottom = 5;
            this.PixelDimmingWallThickness = 0.2f;
            this.PixelDimmingSkipBottomLayers = 3;
            this.PixelDimmingPct = 0f;
            this.XYCompensation = 0f;
            this.ZBleedCorrection = 0f;
            // Four-times anti-aliasing is the default. GetAntiAliasingLevel maps this value to 4.
            this.AntiAliasing = pelleria.AntiAliasing.four;
            this.ShrinkageScaleCorrection = false;
            // A scale of 1 on every axis means no shrinkage correction. RenderCompensationPreview
            // draws a single cube in that case.
            this.ShrinkageScaleX = 1f;
            this.ShrinkageScaleY = 1f;
            this.ShrinkageScaleZ = 1f;
            this.CurveReductionEpsilon = 0.005f;
            this.SLASpotSize = 0.067f;
            this.SLAWallThickness = 0.469f;
            this.SLAInfillPct = 70f;
            this.SLAWallOverlap = 0.022f;
            this.SLAInfillPctTopBottomSkin = 100;
            this.SLACornerSmoothing = false;
            this.SLAHatchSmoothing = false;
            this.SLANrOfBottomLayers = 2;
            this.SLASpeedBottom = 5;
            this.SLASpeedNormal = 85;
            this.SLASpeedTravel = 120;
            this.SLASpeedAdaptiveLayersMin = 120;
            this.SLASpeedAdaptiveLayersMax = 40;
            // These four values feed the exposure calculation settings. Nothing else in this class
            // reads them apart from copying and XML serialization.
            this.ExposureCriticalDose = 230f;
            this.ExposurePenetrationDepth = 80;
            this.ExposureOverCurePercentage = 0;
            this.ExposureEnergyMachine = 10;

            // Rights are copied from the machine after the defaults are set, so whatever
            // CopyMachineRights assigns is not overwritten by this constructor.
            PrintProfileRights.CopyMachineRights(this, machine);

            this.Color = ResourceStrings.GetString(1582484420);
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor when it reads a profile. Only
        /// these two values get defaults here; every other property starts at its type default or
        /// its initializer. When a stored XML document lacks these two elements, the loaded profile
        /// keeps 1000 ms and 5 instead of 0.
        /// </summary>
        public PrintProfile()
        {
            ExposureOffTimeBetweenLayersBottom = 1000;
            ZLiftDistanceBottom = 5;
        }

        /// <summary>
        /// Picks the layer calculator for the current LayerMode. Any mode other than the three
        /// tested values, including the enum's default value, falls through to SliceBuilder.
        /// </summary>
        public IProfileManager GetLayerCalculator()
        {
            if (this.LayerMode == FLayerMode.AdaptiveOnSurfaceAngle) return new AdaptiveLayerSlicer();
            if (this.LayerMode == FLayerMode.Formula) return new LayerPlanner();
            if (this.LayerMode == FLayerMode.DataTable) return new DataTableLayerSlicer();

            return new SliceBuilder();
        }


        /// <summary>
        /// this creates a math table that contains the layer print parameters and the right types, such 
        /// that the formula parser can take float for instance. Required for all sorts of
        /// calculations later.
        /// </summary>
        /// <returns></returns>
        public List<ListElement> BuildExposureParameters()
        {
            // Builds a named-parameter list for the formula parser. It holds seven fixed items
            // converted to seconds or millimetres, then typed items for the machine's custom
            // variables, then the active profile's name and key. With the defaults, the entry for
            // ExposureTime is 4000 / 1000f = 4.0 and the entry for LayerThickness is 50 / 1000f =
            // 0.05.
            List<ListElement> mp = new List<ListElement>();

            // The bottom layer count stays an integer item, while the timings and thickness are
            // float items. This lets formulas use the types directly.
            mp.Add(new IntegerItem(ResourceStrings.GetString(1582484474), this.ExposureNrOfBottomLayers));
            mp.Add(new FloatItem(ResourceStrings.GetString(1582484456), this.ExposureTimeBottom / 1000f));
            mp.Add(new FloatItem(ResourceStrings.GetString(1582484364), this.ExposureTime / 1000f));
            mp.Add(new FloatItem(ResourceStrings.GetString(1582484410), this.ExposureOffTimeBetweenLayersBottom / 1000f));
            mp.Add(new FloatItem(ResourceStrings.GetString(1582486606), this.ExposureOffTimeBetweenLayers / 1000f));
            mp.Add(new FloatItem(ResourceStrings.GetString(1582486628), this.AverageLayerTime / 1000f));
            mp.Add(new FloatItem(ResourceStrings.GetString(1582486542), this.LayerThickness / 1000f));

            // The owning machine is looked up in the current global settings by id. If no machine
            // matches, no custom-variable items are added and the list goes on to the profile name
            // and key.
            Machine m = AppSettings.GetCurrent().Machines2.FirstOrDefault(s => s.Id.Equals(this.PMachineId));

            if (m != null)
            {
                foreach (MachineCustomValues mcv in m.customvalues)
                {
                    // A profile value is matched first by the machine value's id. If none matches,
                    // it is matched by variable name, skipping entries whose name is null so that
                    // Equals is not called on null.
                    PrintProfileCustomValues pm = this.customvalues.FirstOrDefault(s => s.PVCustomValueId.Equals((mcv.Id)));

                    if (pm == null) pm = this.customvalues.Where(s => s.PVVariableName != null).FirstOrDefault(s => s.PVVariableName.Equals(mcv.VVariableName));

                    if (pm != null)
                    {
                        if (mcv.GetValueType() == CustomValueType.Decimal)
                        {
                            // A decimal definition with zero decimals becomes an integer item.
                            // NumberStyles.AllowDecimalPoint lets int.TryParse accept "5.0" but
                            // reject "5.5", and with no sign flag "-3" is also rejected. A value
                            // that fails to parse adds nothing, so formulas then see no variable
                            // of that name.
                            if (mcv.VDecimals == 0)
                            {
                                int intTmp = -1;
                                if (int.TryParse(pm.PVValue, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out intTmp))
                                {
                                    mp.Add(new IntegerItem(mcv.VVariableName, intTmp));
                                }
                            }
                            else
                            {
                                float floatTmp = -1f;
                                // Decimals above zero are parsed as float with the invariant
                                // culture and only a decimal point allowed. "1.5" gives 1.5, while
                                // "1,5", "-1" and "1e3" fail and are skipped.
                                if (float.TryParse(pm.PVValue, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out floatTmp))
                                {
                                    mp.Add(new FloatItem(mcv.VVariableName, floatTmp));
                                }
                            }
                        }
                        else if (mcv.GetValueType() == CustomValueType.String)
                        {
                            mp.Add(new TextItem(mcv.VVariableName, pm.PVValue));
                        }

                    }
                }
            }

            // The last two items always exist, with the names given by the two resource strings.
            // They hold the globally active profile's name and unique key, or empty strings when
            // no profile is active.
            if (AppSettings.ActiveProfile != null)
            {
                mp.Add(new TextItem(ResourceStrings.GetString(1582486583), AppSettings.ActiveProfile.PName));
                mp.Add(new TextItem(ResourceStrings.GetString(1582486570), AppSettings.ActiveProfile.PUniqueKey));
            }
            else
            {
                mp.Add(new TextItem(ResourceStrings.GetString(1582486583), string.Empty));
                mp.Add(new TextItem(ResourceStrings.GetString(1582486570), string.Empty));
            }

            return mp;
        }

        /// <summary>
        /// Returns only the two trailing profile name and key items with empty values. It uses the
        /// same names as the end of BuildExposureParameters, for use where no profile instance is
        /// at hand.
        /// </summary>
        public static List<ListElement> DefaultExposureParameters()
        {
            return new List<ListElement>(){            
            new TextItem(ResourceStrings.GetString(1582486583), string.Empty),
            new TextItem(ResourceStrings.GetString(1582486570), string.Empty)
            }
            ;
        }


        #region Settings explicitly meant for Print Profiles Module
        /// <summary>
        /// Per-profile values for the variables the machine defines. SyncCustomValues relinks them
        /// by id or variable name and drops entries the machine no longer has.
        /// </summary>
        public List<PrintProfileCustomValues> customvalues { get; set; } = new List<PrintProfileCustomValues>();
        /// <summary>
        /// A default profile gets a resource-string suffix in GetDisplayName and a badge in
        /// RenderPreview. CloneForMachine always clears this flag on the copy.
        /// </summary>
        public bool Default { get; set; }
        public Guid PId { get; set; }
        /// <summary>
        /// Links the profile to its Machine. BuildExposureParameters searches the global machine
        /// list with this id.
        /// </summary>
        public Guid PMachineId { get; set; }
        [BinarySerializableAttribute]
        public string PName { get; set; }
        [BinarySerializableAttribute]
        public string PUniqueKey { get; set; }
        public Guid? SupportProfileIdPreferred { get; set; }
        public string SupportProfileUniqueKeyPreferred { get; set; }
        public bool PArchived { get; set; }
        public bool PLocked { get; set; }
        /// <summary>
        /// When PCanEdit is false, the three warning-list methods return the
        /// StringUtils.RepeatedList result instead of values, and RenderPreview draws the lock
        /// badge.
        /// </summary>
        public bool PCanEdit { get; set; }
        public bool PCanCopy { get; set; }
        public bool PCanExport { get; set; }
        public bool PCanDelete { get; set; }
        [BinarySerializableAttribute]
        public float Cost { get; set; }
        [BinarySerializableAttribute]
        public float Density { get; set; }
        [BinarySerializableAttribute]
        public string CostCurrency { get; set; }
        [BinarySerializableAttribute]
        public string Color { get; set; }
        #endregion

        [BinarySerializableAttribute]
        [Image("Layer thickness", SettingsPage.MachinePrintProfilesAdaptiveLayerHeight, "The layer thickness of your print in micron's", 0)]
        public float LayerThickness { get; set; }

        [BinarySerializableAttribute]
        [Image("Adaptive layer thickness", SettingsPage.MachinePrintProfilesAdaptiveLayerHeight, "Using adaptive layer thickness these values set the bounds for the layer thickness. With adaptive layer thickness turned on the software will vary the layer thickness according to the surface normal of your model. On very shallow parts it will create thinner layers then on steep parts. This possibly reduce stair stepping on your model and at the same time speed up the print in non-important area's like supports. Depending on your printers hardware/software configuration this might or might not work. Use with caution. If you are not sure, do a dry run first.", 1)]
        public float AdaptiveLayerThicknessMin { get; set; } = 10f;

        [BinarySerializableAttribute]
        public float AdaptiveLayerThicknessMax { get; set; } = 100f;

        /// <summary>
        /// E.g. the first 4 bottom lyaer will be of default thickness
        /// </summary>
        [BinarySerializableAttribute]
        [Image("Skip bottom layers", SettingsPage.MachinePrintProfilesAdaptiveLayerHeight, "Skip variable layer height in the bottom layers set in your print profile. This will use the default layer thickness and exposure time set for bottom layers for the amount of bottom layers defined.", 3)]
        public bool AdaptiveLayerThicknessSkipBottomLayers { get; set; } = true;

        [BinarySerializableAttribute]
        [Image("Exposure calculation", SettingsPage.MachinePrintProfilesAdaptiveLayerHeight, "There are 3 ways to calculate the exposure when using adaptive layer height. Which one to use depends on your usage scenario. <br><br>1. None: the default exposure setting is taken for each of the layers<br>2. Linear: a linear interpolation is done between the min/max values set below this setting in the interface. The thinnest layer will get min exposure, the thickest will get max exposure<br>3. Exponential: an exact calculation is done based under the saved settings under 'calculate exposure' in the exposure tab. This requiresknowing a lot of technical details about your machine and is usually only suited for industrial users.", 4)]
        public AdaptiveLayerExposureType AdaptiveLayerExposureType { get; set; } = AdaptiveLayerExposureType.Linear;

        [BinarySerializableAttribute]
        [Image("Other notes about adaptive layer thickness", SettingsPage.MachinePrintProfilesAdaptiveLayerHeight, "<ol><li>With adaptive layer thickness on the image of the print profile indicates the min/max value.</li><li>When switching to a profile with adaptive layer thickness the 3d view automatically calculates. Any other part manipulation requires the user to click the 'refresh' icon on top of the slice trackbar. </li><li>Before slicing the adaptive layer calculation is repeated, to make sure slices correspond with part/support state.</ol>", 5)]
        public int AdaptiveLayerExposureMin { get; set; } = 2000;

        [BinarySerializableAttribute]
        public int AdaptiveLayerExposureMax { get; set; } = 6000;


        public string ExposureTimeFormula { get; set; } = string.Empty;
        public string LayerThicknessFormula { get; set; } = string.Empty;

        /// <summary>
        /// Chooses the calculator returned by GetLayerCalculator, and the labels and side bar drawn
        /// by RenderPreview.
        /// </summary>
        public FLayerMode LayerMode { get; set; }

        public string LayerThicknessData { get; set; }

        [BinarySerializableAttribute]
        [Image("Exposure time", SettingsPage.MachinePrintProfilesDLP, "This is the default exposure time for each layer. If you know your materials parameters you can calculate it with the calculate button", 0)]
        public int ExposureTime { get; set; }

        [BinarySerializableAttribute]
        [Image("Exposure time bottom", SettingsPage.MachinePrintProfilesDLP, "This the bottom layers exposure time.", 0)]
        public int ExposureTimeBottom { get; set; }

        [BinarySerializableAttribute]
        [Image("Bottom layers count", SettingsPage.MachinePrintProfilesDLP, "The amount of layers that carry the bottom exposure time", 0)]
        public int ExposureNrOfBottomLayers { get; set; }

        [BinarySerializableAttribute]
        [Image("Rest time after retract / off time ", SettingsPage.MachinePrintProfilesDLP, "This is an extra value that can be used to let the resin settle before exposure.", 0)]
        public int ExposureOffTimeBetweenLayers { get; set; }

        [BinarySerializableAttribute]
        public int ExposureOffTimeBetweenLayersBottom { get; set; }

        [BinarySerializableAttribute]
        [Image("Rest time before lift ", SettingsPage.MachinePrintProfilesDLP, "This is an extra value that can be used in some machines to let the resin settle before exposure.", 0)]
        public int RestTimeBeforeLift { get; set; }
        [BinarySerializableAttribute]
        public int RestTimeBeforeLiftBottom { get; set; }

        [BinarySerializableAttribute]
        [Image("Rest time after lift layers ", SettingsPage.MachinePrintProfilesDLP, "This is a variable that can be inserted to pause during the movement. (after lift). This can for example reduce jerk in machines that don't have proper acceleration/jerk management.", 0)]
        public int RestTimeAfterLift { get; set; }

        [BinarySerializableAttribute]
        public int RestTimeAfterLiftBottom { get; set; }

        [BinarySerializableAttribute]
        [Image("Override print time estimate", SettingsPage.MachinePrintProfilesDLP, "By default the print time will be estimated based on slice output type. With this setting you can override the time calculation to be based on a constant time per layer.", 0)]
        public bool AverageLayerTimeAsOverridePrintTime { get; set; }

        [BinarySerializableAttribute]
        [Image("Transition layers", SettingsPage.MachinePrintProfilesDLP, "Amount of layers after the bottom (burn in) layers over which the exposure time per layer is slowly decreased to the normal exposure time.", 0)]
        public int TransitionLayers { get; set; }

        [BinarySerializableAttribute]
        [Image("Average layer build time", SettingsPage.MachinePrintProfilesDLP, "This value is just for display purposes only. It is used in calculating the print job time estimation.", 0)]
        public int AverageLayerTime { get; set; }



        [BinarySerializableAttribute]
        public bool TwoStageLifting { get; set; }

        [BinarySerializableAttribute]
        [Image("Z Lift distance", SettingsPage.MachinePrintProfilesDLP, "use this variable to tell your machine how far it should move in Z direction each retraction", 0)]
        public float ZLiftDistance { get; set; }

        [BinarySerializableAttribute]
        public float ZLiftDistanceFast { get; set; }

        [BinarySerializableAttribute]
        public float ZLiftDistanceRetractSlow { get; set; }

        [BinarySerializableAttribute]
        public float ZLiftDistanceRetractFast { get; set; }

        [BinarySerializableAttribute]
        [Image("Z Lift distance bottom", SettingsPage.MachinePrintProfilesDLP, "use this variable to tell your machine how far it should move in Z direction each retraction (bottom layers)", 0)]
        public float ZLiftDistanceBottom { get; set; }

        [BinarySerializableAttribute]
        public float ZLiftDistanceFastBottom { get; set; }

        [BinarySerializableAttribute]
        public float ZLiftDistanceRetractSlowBottom { get; set; }

        [BinarySerializableAttribute]
        public float ZLiftDistanceRetractFastBottom { get; set; }

        [BinarySerializableAttribute]
        [Image("Z Lift speed", SettingsPage.MachinePrintProfilesDLP, "The speed of your primary axis", 0)]
        public float ZLiftSpeed { get; set; }

        [BinarySerializableAttribute]
        public float ZLiftSpeedFast { get; set; }

        [BinarySerializableAttribute]
        [Image("Z Lift speed bottom layers", SettingsPage.MachinePrintProfilesDLP, "The speed of your primary axis", 0)]
        public float ZLiftSpeedBottom { get; set; }

        [BinarySerializableAttribute]
        public float ZLiftSpeedFastBottom { get; set; }

        [BinarySerializableAttribute]
        [Image("Z Retract speed", SettingsPage.MachinePrintProfilesDLP, "Z Lift speed during retraction", 0)]
        public float ZLiftSpeedRetract { get; set; }

        [BinarySerializableAttribute]
        public float ZLiftSpeedRetractFast { get; set; }

        [BinarySerializableAttribute]
        [Image("Z Retract speed bottom layers", SettingsPage.MachinePrintProfilesDLP, "Z Lift speed during retraction at the bottom layers", 0)]
        public float ZLiftSpeedRetractBottom { get; set; }

        [BinarySerializableAttribute]
        public float ZLiftSpeedRetractFastBottom { get; set; }



        [BinarySerializableAttribute]
        [Image("Pixel dimming", SettingsPage.MachinePrintProfilesPostProcessing, "When you have large crosssectional area's you might risk overexposure and dimmensional inaccuracy. To prevent this you can dim the exposure on the inside of larger surfaces.", 0)]
        public float PixelDimmingWallThickness { get; set; }
        [BinarySerializableAttribute]
        public float PixelDimmingPct { get; set; }
        [BinarySerializableAttribute]
        public int PixelDimmingSkipBottomLayers { get; set; }
        [BinarySerializableAttribute]
        public bool PixelDimmingUseGrid { get; set; }
        [BinarySerializableAttribute]
        [Image("XY Compensation", SettingsPage.MachinePrintProfilesPostProcessing, "This is a correction that applies a fixed amount of growth or shrinkage to the edges of your model. It's a rolling ball offset. For the configured number of bottom layers you can define a seperate value. You can choose to not apply it to supports to prevent tips getting to small or to big. Bottom layers will always get the offset. If you use 'transition layers' in your print you may choose to use a linear shift from the XY offset at the bottom layers to the normal layers. Similar as the exposure time the change will be evenly distributed. ", 0)]
        public float XYCompensation { get; set; }
        /// <summary>
        /// Converted to pixels by GetXYCompensationBottomPixels in the same way as XYCompensation.
        /// </summary>
        [BinarySerializableAttribute]
        public float XYCompensationBottom { get; set; }
        [BinarySerializableAttribute]
        public bool XYCompensationUseInside { get; set; }
        [BinarySerializableAttribute]
        public float XYCompensationInside { get; set; }
        [BinarySerializableAttribute]
        public float XYCompensationBottomInside { get; set; }
        [BinarySerializableAttribute]
        public bool XYCompensationTransitionLayers { get; set; }
        [BinarySerializableAttribute]
        public bool XYCompensationSkipSupports { get; set; }
        public string XYCompensationFormula { get; set; } = string.Empty;

        [BinarySerializableAttribute]
        [Image("Anti aliasing", SettingsPage.MachinePrintProfilesPostProcessing, "Pixel based machines profit greatly from anti aliasing capabilities of modern day GPU's. This prevents jagged edges by using various shades of gray instead of just black and white.", 0)]
        public AntiAliasing AntiAliasing { get; set; }
        [BinarySerializableAttribute]
        [Image("3D Anti aliasing", SettingsPage.MachinePrintProfilesPostProcessing, "3D Anti aliasing means the vector curves of your model will also be analysed over the Y and Z axis in order to achieve a better interpolation in images. This attempts to better smooth the vertical layer lines that can be seen on surfaces under a slight angle. 3D anti aliasing is a computationally expensive technique and will result in slower slicing operation. ", 0)]
        public bool AntiAliasing3d { get; set; }
        [BinarySerializableAttribute]
        [Image("Curve reduction", SettingsPage.MachinePrintProfilesPostProcessing, "When you are exporting vector based slices you can reduce curves. This parameter sets the maximum deviation you would like from the existing curve.", 0)]
        public float CurveReductionEpsilon { get; set; }

        [Image("Non Linear Gray Scale Filter", SettingsPage.MachinePrintProfilesPostProcessing, "Applies a (custom) non-lineair grayscale output filter to all pixels outputted. This allows you to set a map of 256 values for each value of a pixel to convert to. The first value is for a black pixel, the last value of a white pixel. 0-255. ", 0)]
        public string NonLinearGrayScaleFilter { get; set; }
        public bool NonLinearGrayScaleFilterActive { get; set; }
        public string NonLinearGrayScaleFilterFormula { get; set; }

        [BinarySerializableAttribute]
        [Image("Outer wall line width (Spot size)", SettingsPage.MachinePrintProfilesSLA, "this is usually your laser's spot size.", 0)]
        public float SLASpotSize { get; set; }

        [BinarySerializableAttribute]
        [Image("Inner wall line width (Spot size)", SettingsPage.MachinePrintProfilesSLA, "this is usually your laser's spot size. Inner lines will be seperated by this distance", 0)]
        public float SLAInnerWallLineWidth { get; set; }

        [BinarySerializableAttribute]
        [Image("Wall thickness", SettingsPage.MachinePrintProfilesSLA, "this is the amount of offsets will be drawn before the infill starts", 0)]
        public float SLAWallThickness { get; set; }

        [BinarySerializableAttribute]
        [Image("Original mesh slice contour", SettingsPage.MachinePrintProfilesSLA, "This settings allows you to include the original slice contour as extra coordinates in your gcode.", 0)]
        public bool SLAOutputOriginalMeshContour { get; set; }

        [BinarySerializableAttribute]
        [Image("Advanced custom offsets", SettingsPage.MachinePrintProfilesSLA, "With this settings you can gain 100% control over how offsets are generated. Enter each offsets in distance from the mesh contour.", 0)]
        public bool SLAUseCustomOffsets { get; set; }

        /// <summary>
        /// Custom offsets are held as newline-separated text. NormalizeLiftSettings rewrites a
        /// resource-string separator to Environment.NewLine, which is the separator BuildOffsetList
        /// splits on.
        /// </summary>
        [BinarySerializableAttribute]
        public string SLACustomOffsets { get; set; }

        [BinarySerializableAttribute]
        public string SLACustomOffsetsSupports { get; set; }

        [BinarySerializableAttribute]
        public bool SLASkipSupports { get; set; }

        [BinarySerializableAttribute]
        [Image("Infill-wall overlap", SettingsPage.MachinePrintProfilesSLA, "this is the amount of overlap between the walls and infill of a model.", 0)]
        public float SLAWallOverlap { get; set; }

        [BinarySerializableAttribute]
        [Image("Smooth arches between sharp corners", SettingsPage.MachinePrintProfilesSLA, " this increases print time but also increases edge sharpness.", 0)]
        public bool SLACornerSmoothing { get; set; }

        [BinarySerializableAttribute]
        [Image("Smooth connection between infill lines", SettingsPage.MachinePrintProfilesSLA, "this draws nice bows between hatches. This can reduce machine vibration and increase accuracy", 0)]
        public bool SLAHatchSmoothing { get; set; }

        [BinarySerializableAttribute]
        [Image("Infills activated", SettingsPage.MachinePrintProfilesSLA, "determines wether the infill/skin/top bottom is added or not.", 0)]
        public bool SLAInfill { get; set; }

        [BinarySerializableAttribute]
        [Image("Infill percentage interior", SettingsPage.MachinePrintProfilesSLA, "determines the density of the infill", 0)]
        public float SLAInfillPct { get; set; }

        [BinarySerializableAttribute]
        [Image("Infill percentage top/bottom", SettingsPage.MachinePrintProfilesSLA, "these are outer skins and can require a more dense infill", 0)]
        public float SLAInfillPctTopBottomSkin { get; set; }

        [BinarySerializableAttribute]
        [Image("Bottom speed", SettingsPage.MachinePrintProfilesSLA, "Speed at bottom layers printing", 0)]
        public float SLASpeedBottom { get; set; }

        [BinarySerializableAttribute]
        [Image("Normal speed", SettingsPage.MachinePrintProfilesSLA, "Speed at normal layers printing", 0)]
        public float SLASpeedNormal { get; set; }

        [BinarySerializableAttribute]
        [Image("Normal speed minimum (adaptive)", SettingsPage.MachinePrintProfilesSLA, "Speed minimum for when using adaptive layer height.", 0)]
        public float SLASpeedAdaptiveLayersMin { get; set; } = 120;

        [BinarySerializableAttribute]
        [Image("Normal speed maximum (adaptive)", SettingsPage.MachinePrintProfilesSLA, "Speed maximum for when using adaptive layer height.", 0)]
        public float SLASpeedAdaptiveLayersMax { get; set; } = 40;

        [BinarySerializableAttribute]
        [Image("Travel speed", SettingsPage.MachinePrintProfilesSLA, "Travel speed of the laser when not printing", 0)]
        public float SLASpeedTravel { get; set; }

        [BinarySerializableAttribute]
        [Image("Bottom layer count", SettingsPage.MachinePrintProfilesSLA, "Number of bottom layers with different speed.", 0)]
        public int SLANrOfBottomLayers { get; set; }

        [BinarySerializableAttribute]
        [Image("Random segment start point", SettingsPage.MachinePrintProfilesSLA, "Each curve is connected to the next by a G0 move. With this option activated the next point is picked at random. Otherwise the closes point will be picked.", 0)]
        public bool SLARandomNextPoint { get; set; }

        [BinarySerializableAttribute]
        [Image("Start walls from the inside", SettingsPage.MachinePrintProfilesSLA, "By default the wall contours are walked inside out. This option reverses the list and starts with the inner wall first.", 0)]
        public bool SLAWallsStartFromInside { get; set; }

        [BinarySerializableAttribute]
        [Image("Shrinkage correction", SettingsPage.MachinePrintProfilePreProcessing, "The shrinkage correction is a percentage correction in 1, 2 or 3 directions of your model. If your resin shrinks or expands during solidification this might be a way to correct that effect.", 0)]
        public bool ShrinkageScaleCorrection { get; set; }
        [BinarySerializableAttribute]
        public float ShrinkageScaleX { get; set; }
        [BinarySerializableAttribute]
        public float ShrinkageScaleY { get; set; }
        [BinarySerializableAttribute]
        public float ShrinkageScaleZ { get; set; }
        [BinarySerializableAttribute]
        [Image("Z Bleed correction", SettingsPage.MachinePrintProfilePreProcessing, "If you notice in arches of your printed models you have to much material there is a change that you experience 'z bleed'. The light penetrates to deep into the resin thereby exposing extra material in other layers than the current projected layer.You can try to reduce this over exposure by applying a little correction.<br /><br />This setting or command applies a correction to prevent over exposure of downward facing surfaces. It compresses the mesh in vertical direction depending on face angle. A full downward face gets the full correction. A partially downward face only <br /><br />Make sure when using this function as a command in the editor that it is not enabled as a setting in the print profile. This would result in double correction.", 0)]
        public float ZBleedCorrection { get; set; }
        [BinarySerializableAttribute]
        public bool ZBleedIgnoreBottom { get; set; }
        public float ZBleedBottomVerticesMargin { get; set; } = 0.001f;

        [BinarySerializableAttribute]
        public string CustomSetting1Key { get; set; }
        [BinarySerializableAttribute]
        public float CustomSetting1 { get; set; }

        [BinarySerializableAttribute]
        public string CustomSetting2Key { get; set; }
        [BinarySerializableAttribute]
        public float CustomSetting2 { get; set; }

        [BinarySerializableAttribute]
        public string CustomSetting3Key { get; set; }
        [BinarySerializableAttribute]
        public float CustomSetting3 { get; set; }

        [BinarySerializableAttribute]
        public string CustomSetting4Key { get; set; }
        [BinarySerializableAttribute]
        public float CustomSetting4 { get; set; }

        [BinarySerializableAttribute]
        public string CustomSetting5Key { get; set; }
        [BinarySerializableAttribute]
        public float CustomSetting5 { get; set; }

        [BinarySerializableAttribute]
        public float ExposureCriticalDose { get; set; }

        [BinarySerializableAttribute]
        public float ExposurePenetrationDepth { get; set; }

        [BinarySerializableAttribute]
        public float ExposureOverCurePercentage { get; set; }

        [BinarySerializableAttribute]
        public float ExposureEnergyMachine { get; set; }

        public bool FilterWaxSupport { get; set; }
        public int FilterWaxSupportCocoonSizePixels { get; set; }
        public int InterlaceFactor { get; set; }
        public float InkjetSupportScaleFactor { get; set; }
        public int InkjetDiamondWallWidthPx { get; set; }
        public int InkjetDiamondWallSpacingPx { get; set; }

        // rights properties
        public int RightsGeneralProperties { get; set; }
        public int RightsLayerThickness { get; set; }
        public int RightsOtherPrintParameters { get; set; }
        public int RightsDlp { get; set; }
        public int RightsSla { get; set; }
        public int RightsZBleedCorrection { get; set; }
        public int RightsShrinkageCorrection { get; set; }
        public int RightsAntiAliasing { get; set; }
        public int RightsXYCorrection { get; set; }
        public int RightsCurveReduction { get; set; }
        public int RightsPixelDimming { get; set; }
        public int RightsAntiAliasing3D { get; set; }
        public int RightsNonLinearFilter { get; set; }
        public int RightsCustomSettings { get; set; }

        /// <summary>
        ///  gets a unique formatted string that can be shown
        /// </summary>
        /// <returns></returns>
        public string GetDisplayName()
        {
            // Appends the default suffix when Default is set. A null PName concatenates as empty.
            // Only when Default is false and PName is null or empty is the Guid text returned, for
            // example "3f2c…" instead of a blank label.
            string tmp = PName;
            if (Default) tmp += ResourceStrings.GetString(1582483926);

            if (string.IsNullOrEmpty(tmp)) tmp = PId.ToString();

            return tmp;
        }

        /// <summary>
        /// Substitutes profile values into a template, one token at a time. The token strings and
        /// most number formats come from resource strings. The replacements run in sequence, so
        /// text inserted by an earlier replacement is searched again by the later ones. message
        /// must not be null. Millisecond values appear twice: as seconds through the shared format
        /// (ExposureTime 4000 gives 4 in that format) and as the raw integer "4000". Numbers use
        /// the current culture's formatting.
        /// </summary>
        public string ReplaceTokens(string message)
        {
            message = message.Replace(ResourceStrings.GetString(1582486740), PName);
            message = message.Replace(ResourceStrings.GetString(1582486731), ((float)LayerThickness / 1000).ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582486771), LayerThickness.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582486681), CostCurrency);
            message = message.Replace(ResourceStrings.GetString(1582486661), Cost.ToString(ResourceStrings.GetString(1582503786)));
            message = message.Replace(ResourceStrings.GetString(1582486713), Density.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582486702), ((float)ExposureTimeBottom / 1000f).ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582486861), ((float)ExposureTime / 1000).ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582486906), ((float)ExposureOffTimeBetweenLayersBottom / 1000).ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582486793), ((float)ExposureOffTimeBetweenLayers / 1000).ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582486822), ((float)AverageLayerTime / 1000).ToString(ResourceStrings.GetString(1582503692)));
            // The raw millisecond and count tokens use plain ToString with no format string.
            message = message.Replace(ResourceStrings.GetString(1582486987), ExposureTimeBottom.ToString());
            message = message.Replace(ResourceStrings.GetString(1582487021), ExposureTime.ToString());
            message = message.Replace(ResourceStrings.GetString(1582486937), ExposureOffTimeBetweenLayersBottom.ToString());
            message = message.Replace(ResourceStrings.GetString(1582486963), ExposureOffTimeBetweenLayers.ToString());
            message = message.Replace(ResourceStrings.GetString(1582487119), AverageLayerTime.ToString());
            message = message.Replace(ResourceStrings.GetString(1582487159), ExposureNrOfBottomLayers.ToString());
            message = message.Replace(ResourceStrings.GetString(1582487063), ZLiftDistanceBottom.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582487096), ZLiftDistance.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582487079), ZLiftSpeedBottom.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582487247), ZLiftSpeedRetractBottom.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582487276), ZLiftSpeedRetract.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582487191), ZLiftSpeed.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582487169), PixelDimmingWallThickness.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582487200), PixelDimmingPct.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582487369), PixelDimmingSkipBottomLayers.ToString());
            message = message.Replace(ResourceStrings.GetString(1582487397), XYCompensationBottom.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582487305), XYCompensation.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582487351), ZBleedCorrection.ToString(ResourceStrings.GetString(1582503692)));
            // The anti-aliasing token receives the enum member name, such as "four", not the
            // numeric level.
            message = message.Replace(ResourceStrings.GetString(1582487519), this.AntiAliasing.ToString());
            message = message.Replace(ResourceStrings.GetString(1582487499), SLASpotSize.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582487540), SLAWallThickness.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582487452), SLAWallOverlap.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582487434), SLACornerSmoothing.ToString());
            message = message.Replace(ResourceStrings.GetString(1582487468), SLAHatchSmoothing.ToString());
            message = message.Replace(ResourceStrings.GetString(1582485591), SLAInfillPctTopBottomSkin.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582485622), SLAInfillPct.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582485602), SLASpeedBottom.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582485512), SLASpeedNormal.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582485558), SLANrOfBottomLayers.ToString());
            message = message.Replace(ResourceStrings.GetString(1582485723), ShrinkageScaleCorrection.ToString());
            message = message.Replace(ResourceStrings.GetString(1582485755), ShrinkageScaleX.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582485728), ShrinkageScaleY.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582485641), ShrinkageScaleZ.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582485686), CurveReductionEpsilon.ToString(ResourceStrings.GetString(1582503692)));
            message = message.Replace(ResourceStrings.GetString(1582485845), Color);

            // Each custom setting contributes its key and its value in two formats. When the key
            // is empty, that setting's tokens are left unchanged in the message.
            if (!string.IsNullOrEmpty(CustomSetting1Key))
            {
                message = message.Replace(ResourceStrings.GetString(1582485832), CustomSetting1Key);
                message = message.Replace(ResourceStrings.GetString(1582485875), CustomSetting1.ToString(ResourceStrings.GetString(1582506547)));
                message = message.Replace(ResourceStrings.GetString(1582485782), CustomSetting1.ToString(ResourceStrings.GetString(1582503692)));
            }
            if (!string.IsNullOrEmpty(CustomSetting2Key))
            {
                message = message.Replace(ResourceStrings.GetString(1582485820), CustomSetting2Key);
                message = message.Replace(ResourceStrings.GetString(1582485799), CustomSetting2.ToString(ResourceStrings.GetString(1582506547)));
                message = message.Replace(ResourceStrings.GetString(1582485962), CustomSetting2.ToString(ResourceStrings.GetString(1582503692)));
            }
            if (!string.IsNullOrEmpty(CustomSetting3Key))
            {
                message = message.Replace(ResourceStrings.GetString(1582486000), CustomSetting3Key);
                message = message.Replace(ResourceStrings.GetString(1582485915), CustomSetting3.ToString(ResourceStrings.GetString(1582506547)));
                message = message.Replace(ResourceStrings.GetString(1582485950), CustomSetting3.ToString(ResourceStrings.GetString(1582503692)));
            }
            if (!string.IsNullOrEmpty(CustomSetting4Key))
            {
                message = message.Replace(ResourceStrings.GetString(1582485924), CustomSetting4Key);
                message = message.Replace(ResourceStrings.GetString(1582486095), CustomSetting4.ToString(ResourceStrings.GetString(1582506547)));
                message = message.Replace(ResourceStrings.GetString(1582486130), CustomSetting4.ToString(ResourceStrings.GetString(1582503692)));
            }
            if (!string.IsNullOrEmpty(CustomSetting5Key))
            {
                message = message.Replace(ResourceStrings.GetString(1582486040), CustomSetting5Key);
                message = message.Replace(ResourceStrings.GetString(1582486019), CustomSetting5.ToString(ResourceStrings.GetString(1582506547)));
                message = message.Replace(ResourceStrings.GetString(1582486054), CustomSetting5.ToString(ResourceStrings.GetString(1582503692)));
            }

            return message;
        }

        /// <summary>
        /// Repairs stored lift and offset settings. A bottom retract speed of 1 or less takes the
        /// normal retract speed, so 0.5 with a retract of 50 becomes 50. The two custom offset
        /// strings get their resource-string separators replaced by Environment.NewLine so that
        /// BuildOffsetList can split them.
        /// </summary>
        public void NormalizeLiftSettings()
        {
            if (this.ZLiftSpeedRetractBottom <= 1) this.ZLiftSpeedRetractBottom = this.ZLiftSpeedRetract;
            if (this.SLACustomOffsets != null) this.SLACustomOffsets = this.SLACustomOffsets.Replace(ResourceStrings.GetString(1582505973), Environment.NewLine);
            if (this.SLACustomOffsetsSupports != null) this.SLACustomOffsetsSupports = this.SLACustomOffsetsSupports.Replace(ResourceStrings.GetString(1582505973), Environment.NewLine);
        }

        /// <summary>
        /// Makes a profile for newmachine from this one. MemberwiseClone copies every property, and
        /// reference-typed ones stay shared until they are replaced. The copy gets a new id, loses
        /// Default, has nameextender appended to its name (a null extender leaves the name
        /// unchanged) and is pointed at newmachine.
        /// </summary>
        public PrintProfile CloneForMachine(Machine oldmachine, Machine newmachine, bool preserve, string nameextender)
        {
            PrintProfile copy = (PrintProfile)MemberwiseClone();
            copy.PId = Guid.NewGuid();
            copy.Default = false; // imported overrides should not be default, otherwise other profiles would not show up the same

            copy.PName += nameextender;
            copy.PMachineId = newmachine.Id;

            // This call changes the source profile itself. Its values are first aligned with
            // oldmachine, so only entries that machine still defines, plus defaults for new ones,
            // are copied.
            SyncCustomValues(oldmachine);


            // A new list is needed because the cloned list reference is shared with the source,
            // and adding to it would change both profiles.
            copy.customvalues = new List<PrintProfileCustomValues>();

            foreach (PrintProfileCustomValues v in this.customvalues)
            {
                // Every kept value is copied through CopyPrintProfileCustomValues with Guid.Empty
                // before the copy is synced.
                copy.customvalues.Add(v.CopyPrintProfileCustomValues(Guid.Empty));
            }

            // The new machine's definitions are matched by id and then by variable name. Copied
            // values with the same variable name survive even when the ids differ, entries the new
            // machine lacks are dropped, and its extra definitions get default values.
            copy.SyncCustomValues(newmachine);

            // With preserve set, the copy is made editable, deletable and unlocked, and
            // RightsGeneralProperties is set to 1. The other Rights values keep the source's
            // numbers.
            if (preserve)
            {
                copy.PCanDelete = true;
                copy.PCanEdit = true;
                copy.PLocked = false;
                copy.RightsGeneralProperties = 1;
            }

            return copy;
        }


        /// <summary>
        /// this verifies that all machine setting correspond to this print profile, means lower.
        /// in case something is new, it will be lifted to this print profile
        /// </summary>
        /// <param name="curmachine"></param>
        public void SyncCustomValues(Machine curmachine)
        {
            // The list named kickout collects the entries that are kept, not the ones removed.
            // Each profile value is matched by id and, when that fails and its name is non-empty,
            // by variable name. A matched entry takes the machine's id and name; an unmatched one
            // is discarded. For example, profile values {A,"speed"} and {B,"old"} against machine
            // values {C,"speed"} and {D,"temp"} keep the first value relinked to C, drop B, and
            // then add a default entry for D.
            List<PrintProfileCustomValues> kickout = new List<PrintProfileCustomValues>();
            foreach (PrintProfileCustomValues cpp in customvalues)
            {
                MachineCustomValues k = curmachine.customvalues.FirstOrDefault(s => s.Id.Equals(cpp.PVCustomValueId));
                if (k == null)
                {
                    if (!string.IsNullOrEmpty(cpp.PVVariableName))
                    {
                        k = curmachine.customvalues.FirstOrDefault(s => s.VVariableName.Equals(cpp.PVVariableName));
                    }
                }
                // either null, because pid not found or variable name not found
                if (k != null)
                {
                    cpp.PVCustomValueId = k.Id;
                    cpp.PVVariableName = k.VVariableName;
                    // Two profile entries that match the same machine value are both kept. The
                    // second pass below only checks for presence by id, so it does not merge them.
                    kickout.Add(cpp);
                }
            }

            // The list is replaced before the second pass, so the presence check below sees only
            // relinked entries.
            this.customvalues = kickout;



            // Any machine definition with no entry of the same id gets a new entry holding the
            // machine's VDefaultValue and variable name.
            foreach (MachineCustomValues cv in curmachine.customvalues)
            {
                // if the machine setting is not defined in this profile, create a default
                var x = this.customvalues.FirstOrDefault(s => s.PVCustomValueId.Equals(cv.Id));

                if (x == null)
                {
                    var el = new PrintProfileCustomValues()
                    {
                        PVCustomValueId = cv.Id,
                        PVValue = cv.VDefaultValue,
                        PVVariableName = cv.VVariableName

                    };

                    customvalues.Add(el);
                }
            }
        }

        /// <summary>
        /// Maps the enum to a sample multiplier: 8, 4 or 2. Every other value, including off, gives
        /// 1.
        /// </summary>
        public static int GetAntiAliasingLevel(AntiAliasing a)
        {
            if (a == pelleria.AntiAliasing.eight) return 8;
            if (a == pelleria.AntiAliasing.four)  return 4;
            if (a == pelleria.AntiAliasing.two)   return 2;

            return 1;
        }

        /// <summary>
        /// Returns a resource-string label for each level. Any value other than eight, four or two
        /// takes the last label.
        /// </summary>
        public static string GetAntiAliasingLabel(AntiAliasing a)
        {
            if (a == pelleria.AntiAliasing.eight)
                return ResourceStrings.GetString(1582553913);

            if (a == pelleria.AntiAliasing.four)
                return ResourceStrings.GetString(1582548336);

            if (a == pelleria.AntiAliasing.two)
                return ResourceStrings.GetString(1582559652);

            return ResourceStrings.GetString(1582432995);
        }

        /// <summary>
        /// SLA-type machines count bottom layers with the SLA setting (default 2). Every other
        /// machine type uses the exposure setting (default 3).
        /// </summary>
        public int GetNrOfBottomLayers(MachineType mt)
        {
            if (mt == MachineType.SLA || mt == MachineType.DLPSLA) return this.SLANrOfBottomLayers;
            return ExposureNrOfBottomLayers;
        }

        public static AntiAliasing AntiAliasingFromLevel(int val)
        {
            //0 =  None, 2 = 2x, 4 = 4x, 8 = 8x
            if (val == 0) return pelleria.AntiAliasing.off;
            // Only 0, 2 and 4 map to their own members. Any other number, such as 1, 3, 8 or 16,
            // becomes eight.
            if (val == 2) return pelleria.AntiAliasing.two;
            if (val == 4) return pelleria.AntiAliasing.four;
            return pelleria.AntiAliasing.eight;
        }

        /// <summary>
        /// returns the value in mm instead of micron (layer height)
        /// </summary>
        /// <returns></returns>
        public float GetLayerThicknessMm()
        {
            // Converts microns to millimetres, for example 50 to 0.05.
            return (float)LayerThickness / 1000;
        }

        public List<string> GetBleedAndShrinkageWarnings(Machine fromsoftware)
        {
            float val = -1;

            // A non-editable profile returns the list from StringUtils.RepeatedList built from '*'
            // characters in place of any setting value.
            if (!PCanEdit) return StringUtils.RepeatedList(3, 7, 25, '*');

            List<string> custompre = new List<string>();

            // Each line is the label, a separator resource string, the formatted value and, for
            // bleed, a unit resource string. A line is added only when the user holds the matching
            // right, so the result can have zero, one or two lines.
            if (UserRights.HasRight(RightsZBleedCorrection))
                custompre.Add(ResourceStrings2.ZBleedCorrection() + ResourceStrings.GetString(1582503020) + (val = ZBleedCorrection).ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582504287));

            // The three shrinkage scales go on one line, each preceded by the separator resource
            // string.
            if (UserRights.HasRight(RightsShrinkageCorrection))
                custompre.Add(ResourceStrings2.ShrinkageCorrection() + ResourceStrings.GetString(1582503020) + (val = ShrinkageScaleX).ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582503020) + (val = ShrinkageScaleY).ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582503020) + (val = ShrinkageScaleZ).ToString(ResourceStrings.GetString(1582503692)));

            return custompre;

        }

        public List<string> GetXYAndCurveWarnings(Machine fromsoftware)
        {
            float val = -1;

            // Same placeholder rule as the other warning lists when PCanEdit is false.
            if (!PCanEdit) return StringUtils.RepeatedList(3, 7, 25, '*');

            List<string> custompre = new List<string>();

            // Up to four lines are gathered, in the order anti-aliasing, pixel dimming, XY
            // correction, curve reduction, each gated by its own right.
            if (UserRights.HasRight(RightsAntiAliasing))
                custompre.Add(ResourceStrings2.AntiAliasing() + ResourceStrings.GetString(1582503020) +
                    GetAntiAliasingLabel(AntiAliasing));

            if (UserRights.HasRight(RightsPixelDimming))
                custompre.Add(ResourceStrings2.PixelDimming() + ResourceStrings.GetString(1582503020) + (val = PixelDimmingPct).ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582507575));

            if (UserRights.HasRight(RightsXYCorrection))
                custompre.Add(ResourceStrings2.XYCorrection() + ResourceStrings.GetString(1582503020) + (val = XYCompensation).ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582504287));

            if (UserRights.HasRight(RightsCurveReduction))
                if (CurveReductionEpsilon == 0)
                    custompre.Add(ResourceStrings2.CurveReduction() + ResourceStrings.GetString(1582486220));
                else
                    custompre.Add(ResourceStrings2.CurveReduction() + ResourceStrings.GetString(1582503020) + (val = CurveReductionEpsilon).ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582504287));

            // The list is cut to its first three lines. When all four rights are held, the curve
            // reduction line is the one that is cut.
            if (custompre.Count > 3)
                custompre = custompre.Take(3).ToList();

            return custompre;
        }

        public List<string> GetSlaOrDlpWarnings(Machine fromsoftware)
        {
            float val = -1;

            if (!PCanEdit) return StringUtils.RepeatedList(3, 7, 25, '*');

            List<string> custompre = new List<string>();

            // SLA and DLPSLA machines list SLA path values, DLP machines list exposure and lift
            // values, and any other machine type gets an empty list. A missing right also returns
            // the empty list right away.
            if (fromsoftware.Type == pelleria.MachineType.SLA || fromsoftware.Type == pelleria.MachineType.DLPSLA)
            {

                if (!UserRights.HasRight(RightsSla)) return custompre;

                // Four lines are built here and the cap below keeps three, so with these four adds
                // the bottom speed line is dropped.
                custompre.Add(ResourceStrings2.OuterWallLineWidth() + ResourceStrings.GetString(1582503020) + (val = SLASpotSize).ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582504287));
                custompre.Add(ResourceStrings2.WallThickness() + ResourceStrings.GetString(1582503020) + (val = SLAWallThickness).ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582504287));
                custompre.Add(ResourceStrings2.SpeedNormal() + ResourceStrings.GetString(1582503020) + (val = SLASpeedNormal).ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582508839));
                custompre.Add(ResourceStrings2.SpeedBottom() + ResourceStrings.GetString(1582503020) + (val = SLASpeedBottom).ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582508839));
            }
            else if (fromsoftware.Type == pelleria.MachineType.DLP)
            {
                if (!UserRights.HasRight(RightsDlp)) return custompre;

                // Exposure times are shown as raw milliseconds with a format resource string. As
                // in the SLA branch, the cap keeps the first three lines, so the retract speed
                // line falls away.
                custompre.Add(ResourceStrings2.ExposureTime() + ResourceStrings.GetString(1582503020) + (ExposureTime).ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582507890));
                custompre.Add(ResourceStrings2.BottomExposureTime() + ResourceStrings.GetString(1582503020) + (ExposureTimeBottom).ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582507890));
                custompre.Add(ResourceStrings2.BottomLayerCount() + ResourceStrings.GetString(1582503020) + (ExposureNrOfBottomLayers).ToString(ResourceStrings.GetString(1582506547)));
                custompre.Add(ResourceStrings2.RetractSpeed() + ResourceStrings.GetString(1582503020) + (val = ZLiftSpeedRetract).ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582508839));
            }

            if (custompre.Count > 3)
                custompre = custompre.Take(3).ToList();

            return custompre;
        }

        /// <summary>
        /// Divides the bottom compensation by the X component of the machine's conversion factor
        /// and rounds. Math.Round rounds halves to the even number, so 0.125 / 0.05 = 2.5 gives 2.
        /// </summary>
        public int GetXYCompensationBottomPixels(Machine m)
        {
            Vector2 d = m.GetMmToFloatDimensionFactorConvertFactor();
            return (int)System.Math.Round(XYCompensationBottom / d.X);
        }

        /// <summary>
        /// Same conversion as the bottom variant. For example 0.1 with an X factor of 0.05 gives 2
        /// pixels.
        /// </summary>
        public int GetXYCompensationPixels(Machine m)
        {
            Vector2 d = m.GetMmToFloatDimensionFactorConvertFactor();
            return (int)Math.Round(XYCompensation / d.X);
        }

        

        /// <summary>
        /// Counts how many offsets fit between startoffset and totalwidthmm. A start beyond the
        /// total, or a width of 0, gives 1. Otherwise the result is round((total - start) / width)
        /// + 1, capped at 20: total 0.469, start 0.067 and width 0.067 give round(6) + 1 = 7.
        /// </summary>
        public static int CountOffsets(float totalwidthmm, float startoffset, float widthmm)
        {
            if (totalwidthmm < startoffset || widthmm == 0) return 1;

            return Math.Min((int)Math.Round((totalwidthmm - startoffset) / widthmm) + 1, 20);
        }

        /// <summary>
        /// Returns negative offset distances. In custom mode they are parsed from the text;
        /// otherwise they are generated from the widths. In custom mode, empty text gives an empty
        /// list.
        /// </summary>
        public static List<float> BuildOffsetList(float totalwidthmm, float startoffset, float widthmm, bool useCustomFeatures, string customstr)
        {
            List<float> toreturn = new List<float>();

            if (useCustomFeatures)
            {
                if (string.IsNullOrEmpty(customstr)) return toreturn;

                // Lines are split on Environment.NewLine with empty entries removed. For each
                // line, the unit resource string is removed and a comma becomes a dot before an
                // invariant float parse, so "0,1" becomes -0.1. Lines that do not parse are
                // skipped.
                string[] lines = customstr.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in lines)
                {
                    // strip any unit, make sure the decimal separator works
                    string toparse = s.Replace(ResourceStrings.GetString(1582504287), string.Empty).Replace(',', '.').Trim();
                    float toparsefl = -1;
                    if (float.TryParse(toparse, NumberStyles.Float, CultureInfo.InvariantCulture, out toparsefl))
                    {
                        toreturn.Add(-toparsefl);
                    }
                }
                return toreturn;
            }

            int NrOfSlices = CountOffsets(startoffset, totalwidthmm, widthmm);

            // The first entry is half the total width, the second is half the total plus half the
            // width, and each later one is a full width, all negated. With a total of 0.2, a width
            // of 0.1 and three slices this gives -0.1, -0.15, -0.1.
            for (int i = 0; i < NrOfSlices; i++)
            {
                if (i == 0) toreturn.Add(-totalwidthmm / 2);
                else if (i == 1) toreturn.Add(-(totalwidthmm / 2 + widthmm / 2));
                else toreturn.Add(-widthmm);
            }

            return toreturn;
        }

        /// <summary>
        /// Draws a preview of the offset list: a light background with three placeholder labels, an
        /// optional sky-blue line at x = h, and one vertical line per offset with connectors and
        /// value labels between them.
        /// </summary>
        public static SKBitmap RenderOffsetsImage(int w, int h, float w1mm, float w2mm, float w3mm, bool drawCross, bool useCustom, string custom)
        {
            SKBitmap bmp = BitmapHelpers.CreateBitmap(w, h);

            List<float> offsetlist = BuildOffsetList(w1mm, w2mm, w3mm, useCustom, custom);

            using (SKCanvas g = new SKCanvas(bmp))
            {
                using (SKPaint p = new SKPaint())
                {
                    p.Style = SKPaintStyle.Fill;
                    p.Color = new SKColor(230, 230, 230);
                    g.DrawRect(h, 0, w, h, p);
                    p.Color = new SKColor(200, 200, 200);
                    BitmapHelpers.DrawTextAt(g, p, new SKPoint(w / 2, h / 4), ResourceStrings2.OffsetPreviewLabel());
                    BitmapHelpers.DrawTextAt(g, p, new SKPoint(w / 4, h / 4), ResourceStrings2.OffsetPreviewLabel());
                    BitmapHelpers.DrawTextAt(g, p, new SKPoint(3 * w / 4, h / 4), ResourceStrings2.OffsetPreviewLabel());
                }

                using (SKPaint p = new SKPaint())
                {
                    p.Style = SKPaintStyle.Stroke;

                    if (drawCross)
                    {
                        p.Color = SKColors.SkyBlue;
                        p.StrokeWidth = 4;
                        g.DrawLine(h, 0, h, h, p);
                    }

                    // With an empty list, only the background and the optional line are drawn.
                    if (offsetlist.Count > 0)
                    {
                        List<float> stops = new List<float>();
                        float sum = 0;
                        // The negated offsets are accumulated into running stops. The offsets
                        // -0.1, -0.15 and -0.1 give stops 0.1, 0.25 and 0.35.
                        for (int i = 0; i < offsetlist.Count; i++)
                        {
                            sum += offsetlist[i] * -1;
                            stops.Add(sum);
                        }

                        // The scale maps the last stop onto the width between x = h and x = w - h.
                        // With w = 400 and h = 50, ic = 300 / 0.35 ≈ 857, so the lines fall at
                        // about 136, 264 and 350.
                        float ic = (w - h - h) / stops[offsetlist.Count - 1];

                        float x1 = h;

                        for (int i = 0; i < offsetlist.Count; i++)
                        {
                            float x2 = h + stops[i] * ic;

                            // The first offset line is red and the later ones are orange. Each
                            // label sits halfway between the previous line and the current one,
                            // and shows the offset as a positive number with the unit resource
                            // string.
                            p.Color = i == 0 ? SKColors.Red : SKColors.Orange;
                            p.StrokeWidth = 4;
                            g.DrawLine(x2, 0, x2, h, p);

                            p.StrokeWidth = 1;
                            p.Color = SKColors.Black;
                            BitmapHelpers.MeasureTextBounds(ThemeConfig.ResolveFont(ResourceStrings.GetString(1582504287)), ResourceStrings.GetString(1582504287));
                            BitmapHelpers.DrawLabeledConnector(g,
                                new SKPoint(x1, h / 2), new SKPoint(x2, h / 2),
                                null);

                            p.StrokeWidth = 1;
                            BitmapHelpers.DrawTextAt(g, p, new SKPoint((x1 + x2) * 0.5f, 0.75f * h),
                                ((-1f) * offsetlist[i]).ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582504287));

                            // The current line becomes the left end of the next connector, so the
                            // connectors join one after another from x = h.
                            x1 = x2;
                        }
                    }
                }
            }
            return bmp;
        }

        #region Anti aliasing and slicing preview

        /// <summary>
        /// this function create a bitmap with the parameters entered, antialiased as desired
        /// </summary>
        /// <param name="a"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        public static SKBitmap RenderAntiAliasingSample(AntiAliasing a, int w, int h)
        {
            // Paints white on black, turning on paint anti-aliasing for every level except off.
            // Only the on or off state changes the result; the 2, 4 and 8 levels all render the
            // same.
            SKBitmap b = BitmapHelpers.CreateBitmap(w, h);
            using (SKCanvas g = new SKCanvas(b))
            using (SKPaint p = new SKPaint())
            {
                g.Clear(SKColors.Black);
                p.IsAntialias = a != pelleria.AntiAliasing.off;
                p.Color = SKColors.White;
                p.Style = SKPaintStyle.Fill;
                g.DrawOval(w, h, w, h, p);
            }
            return b;
        }

        /// <summary>
        /// Draws a black three-segment outline through four fixed points, a green chord from the
        /// first point to the last, and a red line from the second point to the point
        /// GeometryUtil.GetIntersection returns for that chord and point, labelled with a resource
        /// string.
        /// </summary>
        public static SKBitmap RenderCompensationLine(int w, int h)
        {
            SKBitmap bmp = BitmapHelpers.CreateBitmap(w, h);
            using (SKCanvas g = new SKCanvas(bmp))
            using (SKPaint p = new SKPaint())
            {
                g.Clear(SKColors.White);

                p.IsAntialias = true;
                p.Color = SKColors.White;
                p.Style = SKPaintStyle.Fill;

                List<SKPoint> polyList = new List<SKPoint>();
                SKPoint tl = new SKPoint(3, h - 3);
                SKPoint tr = new SKPoint(w / 3, 3);
                SKPoint center = new SKPoint(4 * w / 5, h - 5);
                SKPoint right = new SKPoint(w - 3, h / 2);

                polyList.Add(tl);
                polyList.Add(tr);
                polyList.Add(center);
                polyList.Add(right);

                for (int i = 0; i < polyList.Count - 1; i++)
                {
                    p.StrokeWidth = 1f;
                    p.Color = SKColors.Black;
                    g.DrawLine(polyList[i], polyList[i + 1], p);
                }

                p.Color = SKColors.Green;
                p.StrokeWidth = 3;
                g.DrawLine(tl, right, p);

                p.Color = SKColors.Red;
                p.StrokeWidth = 2;
                var intersection = GeometryUtil.GetIntersection(new Vector2(tl.X, tl.Y), new Vector2(right.X, right.Y), new Vector2(tr.X, tr.Y));
                SKPoint k = new SKPoint(intersection.X, intersection.Y);

                g.DrawLine(tr, k, p);

                SKPoint textright = new SKPoint(tr.X + 5, tr.Y + 10);

                g.DrawText(ResourceStrings.GetString(1582486173), textright, p);
            }
            return bmp;
        }

        /// <summary>
        /// Draws an accent-filled oval with a black outline. SKCanvas.DrawOval takes a centre and
        /// radii, and the centre here is (w/2, 0) on the top edge, so the lower half shows. A
        /// non-zero time shrinks the filled oval's vertical radius by 5 more pixels and adds a red
        /// outline at the full radius h - 5, leaving a visible gap.
        /// </summary>
        public static SKBitmap RenderDotIndicator(float time, int w, int h)
        {
            int toppadding = 5;
            if (time == 0) toppadding = 0;

            SKBitmap bmp = BitmapHelpers.CreateBitmap(w, h);
            using (SKCanvas g = new SKCanvas(bmp))
            using (SKPaint p = new SKPaint())
            {
                g.Clear(SKColors.White);
                p.IsAntialias = true;
                p.Color = ThemeConfig.GetAccentColor();
                p.Style = SKPaintStyle.Fill;
                g.DrawOval(w / 2, 0, w / 2, h - (5 + toppadding), p);

                p.Style = SKPaintStyle.Stroke;
                p.Color = SKColors.Black;
                p.StrokeWidth = 1f;
                g.DrawOval(w / 2, 0, w / 2, h - (5 + toppadding), p);

                if (toppadding > 0)
                {
                    p.Color = SKColors.Red;
                    p.StrokeWidth = 1f;
                    g.DrawOval(w / 2, 0, w / 2, h - (5), p);
                }
            }
            return bmp;
        }



        /// <summary>
        /// draws a hatched wall with its filled contour and the dimension lines between bottom and top
        /// </summary>
        public static SKBitmap RenderDiamondWallPattern(int width, int height, SKColor fillColor,
            SKColor lineColor, bool splitDimensions, float firstValue, float secondValue,
            float fourthValue, float thirdValue, float firstSize, float secondSize,
            float fourthSize, float thirdSize, bool halfHeight)
        {
            SKBitmap finalbmp = BitmapHelpers.CreateBitmap(width, height);
            using (SKCanvas g = new SKCanvas(finalbmp))
            {
                g.Clear(SKColors.White);

                int top = 15;
                int wallWidth = 60;
                int blockSize = 10;

                int hatchDistance;
                int hatchRight;
                int hatchEnd;
                int hatchLimit;

                using (SKPaint p = new SKPaint())
                {
                    p.Style = SKPaintStyle.Stroke;
                    p.IsAntialias = true;
                    p.StrokeWidth = 4;
                    p.Color = lineColor;

                    // With a wall width of 60, hatches are 20 px apart and run between x = 20 and
                    // x = 40. They go from y = 15 to half the bitmap height, or a quarter with
                    // halfHeight. At height 200 the crosses start at 15, 35, 55, 75 and 95, and
                    // hatchEnd ends at 115.
                    hatchDistance = wallWidth / 3;
                    hatchRight = 2 * hatchDistance;
                    hatchEnd = 0;
                    hatchLimit = finalbmp.Height / 2;
                    if (halfHeight) hatchLimit /= 2;

                    for (int i = top; i < hatchLimit; i += hatchDistance)
                    {
                        g.DrawLine(hatchDistance, i, hatchRight, i + hatchDistance, p);
                        g.DrawLine(hatchRight, i, hatchDistance, i + hatchDistance, p);

                        hatchEnd = i + hatchDistance;
                    }

                    // The two verticals run from the top to hatchEnd + 5. When the limit is at or
                    // above top no crosses are drawn, hatchEnd stays 0, and these lines run from
                    // 15 up to 5.
                    g.DrawLine(hatchDistance, top, hatchDistance, hatchEnd + 5, p);
                    g.DrawLine(hatchRight, top, hatchRight, hatchEnd + 5, p);
                }

                SKPoint[] s = {
                    new SKPoint(0, finalbmp.Height - 2 * blockSize),
                    new SKPoint(0, finalbmp.Height - blockSize),
                    new SKPoint(wallWidth, finalbmp.Height - blockSize),
                    new SKPoint(wallWidth, finalbmp.Height - 2 * blockSize)
                };
                BitmapHelpers.DrawPolygon(g, s, lineColor, true, true);

                SKPoint[] z =
                    {
                        new SKPoint(0, 0),
                        new SKPoint(0, top),
                        new SKPoint(wallWidth, top),
                        new SKPoint(wallWidth / 2, top / 2),
                        new SKPoint(wallWidth / 2, 0)
                    };
                BitmapHelpers.DrawPolygon(g, z, fillColor, true, true);

                SKPoint[] a =
                {
                    new SKPoint(0, finalbmp.Height - blockSize),
                    new SKPoint(0, finalbmp.Height),
                    new SKPoint(wallWidth + blockSize, finalbmp.Height),
                    new SKPoint(wallWidth + blockSize, finalbmp.Height - 3 * blockSize),
                    new SKPoint(wallWidth, finalbmp.Height - 3 * blockSize),
                    new SKPoint(wallWidth, finalbmp.Height - blockSize)
                };
                BitmapHelpers.DrawPolygon(g, a, fillColor, true, true);

                // The dimension lines run at x = Width / 2 + 30, from the bottom block edge
                // (Height - 10) up to the top margin (15).
                SKPoint bottomPoint = new SKPoint(
                    finalbmp.Width / 2 + wallWidth / 2,
                    finalbmp.Height - blockSize);

                SKPoint topPoint = new SKPoint(
                    finalbmp.Width / 2 + wallWidth / 2,
                    top);

                var focusColor = ThemeConfig.GetFocusColor();
                var focusLighter = BitmapHelpers.OffsetColor(focusColor, 40);

                var secondColor = SKColors.OrangeRed;
                var secondLighter = SKColors.Orange;

                ThemeConfig.GetContrastTextColor();

                using (SKPaint pdash = new SKPaint())
                {
                    pdash.Style = SKPaintStyle.Stroke;
                    pdash.StrokeWidth = 1;
                    pdash.Color = SKColors.DarkGray;
                    pdash.IsAntialias = true;
                    pdash.PathEffect = SKPathEffect.CreateDash(new float[] { 3, 3 }, 0);

                    int halfSize = blockSize / 2;

                    // Dashed guides carry the bottom and top levels from just right of the wall to
                    // 10 px before the dimension line.
                    g.DrawLine(wallWidth + halfSize + blockSize, finalbmp.Height - blockSize,
                        topPoint.X - 2 * halfSize, finalbmp.Height - blockSize, pdash);
                    g.DrawLine(wallWidth + halfSize, top,
                        topPoint.X - 2 * halfSize, top, pdash);
                }

                if (splitDimensions)
                {
                    // Splits the span in proportion: the midpoint lies secondValue / (firstValue +
                    // secondValue) of the way down from the top. At height 200 the span is 175, so
                    // values 1 and 3 put it at 15 + (int)131.25 = 146.
                    float sumA = secondValue + firstValue;
                    SKPoint middleA = new SKPoint(
                        finalbmp.Width / 2 + wallWidth / 2,
                        top + (int)(secondValue / sumA * (finalbmp.Height - blockSize - top)));

                    // The first pair is drawn with the direction flag false and the focus colours.
                    // The second pair, split at its own ratio thirdValue / (thirdValue +
                    // fourthValue), is drawn top-down with the flag true and orange-red colours.
                    BitmapHelpers.DrawDimensionLine(g, bottomPoint, middleA, focusLighter, firstSize, firstValue, false);
                    BitmapHelpers.DrawDimensionLine(g, middleA, topPoint, focusColor, secondSize, secondValue, false);

                    float sumB = thirdValue + fourthValue;
                    SKPoint middleB = new SKPoint(
                        finalbmp.Width / 2 + wallWidth / 2,
                        top + (int)(thirdValue / sumB * (finalbmp.Height - blockSize - top)));

                    BitmapHelpers.DrawDimensionLine(g, topPoint, middleB, secondLighter, thirdSize, thirdValue, true);
                    BitmapHelpers.DrawDimensionLine(g, middleB, bottomPoint, secondColor, fourthSize, fourthValue, true);
                }
                else
                {
                    // Without splitting, one full-length dimension is drawn in each direction.
                    BitmapHelpers.DrawDimensionLine(g, bottomPoint, topPoint, focusLighter, firstSize, firstValue, false);
                    BitmapHelpers.DrawDimensionLine(g, topPoint, bottomPoint, secondLighter, fourthSize, firstValue, true);
                }
            }
            return finalbmp;
        }

        /// <summary>
        /// Draws an isometric cube for the scale factors. If all three are exactly 1, only the
        /// accent-filled cube with a black outline is drawn.
        /// </summary>
        public static SKBitmap RenderCompensationPreview(int width, int height, float scaleX, float scaleY, float scaleZ)
        {
            SKBitmap bmp = BitmapHelpers.CreateBitmap(width, height);
            using (SKCanvas g = new SKCanvas(bmp))
            {
                g.Clear(SKColors.White);

                float cx = width / 2f;
                float cy = height - 2;
                float depth = height / 3f;
                float sizeA = height / 2f;
                float sizeB = height / 2f;

                float refCx = width / 2f;
                float refCy = height - 2;
                float refDepth = height / 3f;
                float refSizeA = height / 2f;
                float refSizeB = height / 2f;

                if (scaleY == 1f && scaleX == 1f && scaleZ == 1f)
                {
                    BitmapHelpers.DrawCubeIcon(g, ThemeConfig.GetAccentColor(), cx, cy, sizeA, sizeB, depth, true);
                    BitmapHelpers.DrawCubeIcon(g, SKColors.Black, cx, cy, sizeA, sizeB, depth, false);
                }
                else
                {
                    // Each axis whose scale is not 1 grows or shrinks by 3 px regardless of size,
                    // so 1.01 and 2.0 look the same. The Y scale changes sizeA, X changes sizeB
                    // and Z changes depth.
                    if (scaleY != 1f)
                    {
                        if (scaleY > 1f) sizeA += 3f;
                        else sizeA -= 3f;
                    }
                    if (scaleX != 1f)
                    {
                        if (scaleX > 1f) sizeB += 3f;
                        else sizeB -= 3f;
                    }
                    if (scaleZ != 1f)
                    {
                        if (scaleZ > 1f) depth += 3f;
                        else depth -= 3f;
                    }

                    BitmapHelpers.DrawCubeIcon(g, ThemeConfig.GetAccentColor(), cx, cy, sizeA, sizeB, depth, true);
                    BitmapHelpers.DrawCubeIcon(g, SKColors.Black, cx, cy, sizeA, sizeB, depth, false);
                    // The unchanged reference cube is outlined in red over the scaled one, so the
                    // change can be seen against it.
                    BitmapHelpers.DrawCubeIcon(g, SKColors.Red, refCx, refCy, refSizeA, refSizeB, refDepth, false);
                }
            }
            return bmp;
        }
        #endregion

        /// <summary>
        /// saves the printprofile to a file
        /// </summary>
        /// <param name="pFilename"></param>
        public string SaveToFile(string pFilename)
        {
            // FileMode.Create overwrites an existing file. The stream is disposed after WriteXml
            // returns, and the same path is returned.
            using (FileStream file = new FileStream(pFilename, FileMode.Create))
            {
                WriteXml(file);
            }

            return pFilename;
        }

        public void WriteXml(System.IO.Stream stream)
        {
            // XmlSerializer writes the public read/write properties. It reads them back through
            // the parameterless constructor, so properties missing from a document keep that
            // constructor's values.
            var ser = new XmlSerializer(typeof(PrintProfile));

            // The writer is disposed here, which flushes it, but the caller keeps ownership of the
            // stream.
            using (XmlWriter xm = XmlWriter.Create(stream, GCodeText.GetXmlWriterSettings()))
            {
                ser.Serialize(xm, this);
            }
        }

        /// <summary>
        /// gets a file name usable as file for profile name
        /// </summary>
        /// <returns></returns>
        public string GetSafeFileName()
        {
            // Replaces every character that Path.GetInvalidFileNameChars reports with '-', so
            // "a/b" becomes "a-b" on platforms where '/' is invalid. PName must not be null,
            // because Replace is called on it.
            string tmp = PName;
            foreach (char t in Path.GetInvalidFileNameChars()) tmp = tmp.Replace(t, '-');
            return tmp;
        }

        public SKBitmap RenderPreview(int width)
        {
            // Uses the profile's own colour, its layer thickness as the constant value, its mode
            // and its adaptive bounds.
            return RenderPreview(width, Color, LayerThickness, LayerMode,
                AdaptiveLayerThicknessMin, AdaptiveLayerThicknessMax);
        }

        public SKColor GetSkColor()
        {
            return BitmapHelpers.ParseColor(Color);
        }

        public SKBitmap RenderColorSwatch(int size)
        {
            return BitmapHelpers.CreateShapeIcon(GetSkColor(), size, size, false);
        }

        /// <summary>
        /// Renders a square swatch. The background is a diagonal gradient from the parsed colour to
        /// a lighter offset. A resource label fills the bottom quarter, the mode text fills the
        /// rest, an optional gradient bar marks non-constant modes, and badges mark the default
        /// profile and a locked profile.
        /// </summary>
        public SKBitmap RenderPreview(int width, string colorname, float constval, 
            FLayerMode lmod, float minval, float maxval)
        {
            SKBitmap t = BitmapHelpers.CreateBitmap(width, width);
            using (SKCanvas g = new SKCanvas(t))
            {
                SKColor s = BitmapHelpers.ParseColor(colorname);

                SKColor col = s;

                // A colour with red, green and blue all below 10 is shifted by 40 with
                // OffsetColorBy before anything else is drawn.
                if (col.Red < 10)
                {
                    if (col.Green < 10 && col.Blue < 10)
                    {
                        SKColor nc = BitmapHelpers.OffsetColorBy(col, 40);
                        col = nc;
                    }
                }

                g.Clear(col);

                using (SKPaint p = new SKPaint())
                {
                    p.Shader = SKShader.CreateLinearGradient(new SKPoint(0, 0), new SKPoint(width, width),
                        new SKColor[] { col, BitmapHelpers.OffsetColor(col, 40) },
                        new float[] { 0, 1 }, SKShaderTileMode.Repeat);
                    g.DrawRect(0, 0, width + 1, width + 1, p);
                }

                // The padding passed to the fitted text is a tenth of the width, for example 10 px
                // at a width of 100.
                int toppadding = width / 10;

                BitmapHelpers.DrawFittedText(g, ResourceStrings.GetString(1582486215),
                    ThemeConfig.ResolveFont(ResourceStrings.GetString(1582486215)), BitmapHelpers.OffsetColor(col, -20),
                    new SKRect(0, width * 3 / 4, width, width), 
                    toppadding, true);

                var tcol = BitmapHelpers.OffsetColor(col, -40);

                // Adaptive mode shows the minimum in the top 3/8 and the maximum in the next 3/8.
                // Formula and data-table modes show a resource label on top and a value or second
                // label below. Constant mode shows the single value across the top three quarters.
                if (lmod == FLayerMode.AdaptiveOnSurfaceAngle)
                {
                    string min = minval.ToString(ResourceStrings.GetString(1582506547));
                    string max = maxval.ToString(ResourceStrings.GetString(1582506547));

                    BitmapHelpers.DrawFittedText(g, min, ThemeConfig.ResolveFont(min), tcol, new SKRect(0, 0, width, width * 3 / 8), toppadding, true);
                    BitmapHelpers.DrawFittedText(g, max, ThemeConfig.ResolveFont(max), tcol, new SKRect(0, width * 3 / 8, width, width * 6 / 8), toppadding, true);
                }
                else if (lmod == FLayerMode.Formula)
                {
                    string exp = constval.ToString(ResourceStrings.GetString(1582506547));

                    BitmapHelpers.DrawFittedText(g, ResourceStrings.GetString(1582486266), ThemeConfig.ResolveFont(ResourceStrings.GetString(1582486266)), tcol, 
                        new SKRect(0, 0, width, width * 3 / 8), toppadding, true);

                    BitmapHelpers.DrawFittedText(g, exp, ThemeConfig.ResolveFont(exp), tcol, new SKRect(0, width * 3 / 8, width, width * 6 / 8), toppadding, true);
                }
                else if (lmod == FLayerMode.DataTable)
                {
                    BitmapHelpers.DrawFittedText(g, ResourceStrings.GetString(1582498930), ThemeConfig.ResolveFont(ResourceStrings.GetString(1582498930)), tcol,
                        new SKRect(0, 0, width, width * 3 / 8), toppadding, true);

                    BitmapHelpers.DrawFittedText(g, ResourceStrings.GetString(1582486254), ThemeConfig.ResolveFont(ResourceStrings.GetString(1582486254)), tcol, 
                        new SKRect(0, width * 3 / 8, width, width * 6 / 8), toppadding, true);
                }
                else
                {
                    string exp = constval.ToString(ResourceStrings.GetString(1582506547));
                    BitmapHelpers.DrawFittedText(g, exp, ThemeConfig.ResolveFont(exp), tcol, new SKRect(0, 0, width, width * 3 / 4), toppadding, true);
                }

                SKColor col1 = SKColors.Transparent;
                SKColor col2 = SKColors.Transparent;

                if(lmod == FLayerMode.AdaptiveOnSurfaceAngle)
                {
                    col1 = SKColors.LawnGreen;
                    col2 = SKColors.Red;
                }
                else if(lmod == FLayerMode.Formula)
                {
                    col1 = SKColors.SkyBlue;
                    col2 = SKColors.DeepSkyBlue;
                } else if (lmod == FLayerMode.DataTable)
                {
                    col1 = SKColors.Yellow;
                    col2 = SKColors.YellowGreen;
                }

                if (col1 != SKColors.Transparent)
                {
                    // The side bar is a tenth of the width but at least 5 px: 10 px at a width of
                    // 100 and 5 px at 30. It is drawn only for the three modes that set col1,
                    // because constant mode leaves col1 transparent.
                    int greenwidth = Math.Max(5, width / 10);

                    using (SKPaint p = new SKPaint())
                    {
                        p.Style = SKPaintStyle.Fill;
                        p.Shader = SKShader.CreateLinearGradient(new SKPoint(0, 0), new SKPoint(0, width),
                                    new SKColor[] { col1, col2 },
                                    new float[] { 0, 1 }, SKShaderTileMode.Repeat);
                        g.DrawRect(width - greenwidth, 0, greenwidth, width, p);
                    }

                    using (SKPaint p = new SKPaint())
                    {
                        p.Color = SKColors.Black;
                        p.IsAntialias = true;
                        g.DrawLine(width - greenwidth, 0, width - greenwidth, width, p);
                    }
                }

                // The default badge is placed 3 px from the top-right corner and the lock badge 3
                // px from the top-left, so both can appear together.
                if (Default)
                {
                    using (SKPaint p = new SKPaint())
                    {
                        p.IsAntialias = true;
                        p.FilterQuality = SKFilterQuality.High;
                        SKBitmap cbmp = TypeHelper.LoadBitmapResource(typeof(DefaultBadgeImage), null);
                        SKRect destRectstar = new SKRect(width - cbmp.Width - 3, 3, width - 3,
                            3 + cbmp.Height);
                        g.DrawBitmap(cbmp, destRectstar);
                    }
                }
                if (!PCanEdit)
                {
                    using (SKPaint p = new SKPaint())
                    {
                        p.IsAntialias = true;
                        p.FilterQuality = SKFilterQuality.High;

                        SKBitmap cbmp = TypeHelper.LoadBitmapResource(typeof(LockBadgeImage), null);
                        SKRect destRectstar = new SKRect(3, 3, cbmp.Width + 3, 3 + cbmp.Height);

                        g.DrawBitmap(cbmp, destRectstar);
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Sums lift, exposure and retract per layer in milliseconds, with no off times. With the
        /// defaults, a bottom layer costs 6000 + 10000 + 6000 = 22000 ms and a normal layer 6000 +
        /// 4000 + 6000 = 16000 ms.
        /// </summary>
        public int EstimateTotalTimeMs(int nrOfLayers)
        {
            int total = 0;
            for (int i = 0; i < nrOfLayers; i++)
            {
                if (i < ExposureNrOfBottomLayers)
                {
                    total += (int)(1000f * ZLiftDistance / (ZLiftSpeedBottom / 60d));
                    total += ExposureTimeBottom;
                    // A bottom retract speed of exactly 0 falls back to the normal retract speed.
                    float retract = ZLiftSpeedRetractBottom == 0f ? ZLiftSpeedRetract : ZLiftSpeedRetractBottom;
                    total += (int)(1000f * ZLiftDistance / (retract / 60d));
                }
                else
                {
                    total += (int)(1000f * ZLiftDistance / (ZLiftSpeed / 60d));
                    total += ExposureTime;
                    total += (int)(1000f * ZLiftDistance / (ZLiftSpeedRetract / 60d));
                }
            }
            return total;
        }

        public string FormatDuration(Machine machine, int nrOfLayers)
        {
            // Splits the seconds into hours, minutes and seconds. 3725 s gives the hours form with
            // 1 and 2. 188 s gives only "3" plus the minutes word, dropping the 8 seconds. Totals
            // under a minute, such as 45 s, use the seconds form.
            int totalSeconds = CalculatePrintTimeSeconds(machine, nrOfLayers);
            int totalMinutes = totalSeconds / 60;
            int seconds = totalSeconds % 60;
            int minutes = totalMinutes % 60;
            int hours = totalMinutes / 60;

            if (hours > 0)
                return ResourceStrings.GetString(1582486164) + hours.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.Hours() + ResourceStrings.GetString(1582503020) + minutes.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.Minutes();

            if (hours <= 0 && totalMinutes > 0)
                return minutes.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.Minutes();

            return seconds.ToString() + ResourceStrings.GetString(1582486159);
        }

        public string FormatDurationClock(Machine machine, int nrOfLayers)
        {
            // Formats whole hours and the remaining minutes with a resource format string and
            // separator. 3725 s gives hours 1 and minutes 2; the leftover seconds are discarded.
            int totalMinutes = CalculatePrintTimeSeconds(machine, nrOfLayers) / 60;
            int minutes = totalMinutes % 60;
            return (totalMinutes / 60).ToString(ResourceStrings.GetString(1582486204)) + ResourceStrings.GetString(1582503551) + minutes.ToString(ResourceStrings.GetString(1582486204));
        }

        /// <summary>
        /// Returns whole seconds, truncated from a millisecond total. machine is read only when the
        /// override is off. Because the total is an int, nrOfLayers * AverageLayerTime must stay
        /// below int.MaxValue, which is about 153,000 layers at 14000 ms.
        /// </summary>
        public int CalculatePrintTimeSeconds(Machine machine, int nrOfLayers)
        {
            int total = 0;
            if (AverageLayerTimeAsOverridePrintTime)
            {
                total = nrOfLayers * AverageLayerTime;
            }
            else if (machine.Type == MachineType.DLP)
            {
                // For DLP, each layer adds exposure, off time, and a lift and a retract of
                // distance / speed * 60000 ms. With the defaults, a bottom layer is 10000 + 1000 +
                // 6000 + 6000 = 23000 ms and a normal layer 17000 ms. Ten layers with three bottom
                // layers total 188000 ms, which returns 188.
                for (int i = 0; i < nrOfLayers; i++)
                {
                    if (i < ExposureNrOfBottomLayers)
                    {
                        total += ExposureTimeBottom;
                        total += ExposureOffTimeBetweenLayersBottom;
                        int lift = (int)(ZLiftDistanceBottom / ZLiftSpeedBottom * 60000f);
                        // As in EstimateTotalTimeMs, a bottom retract speed of 0 uses the normal
                        // retract speed. The bottom lift itself uses ZLiftDistanceBottom here.
                        float retractSpeed = ZLiftSpeedRetractBottom == 0f ? ZLiftSpeedRetract : ZLiftSpeedRetractBottom;
                        int retract = (int)(ZLiftDistanceBottom / retractSpeed * 60000f);
                        total += lift;
                        total += retract;
                    }
                    else
                    {
                        total += ExposureTime;
                        total += ExposureOffTimeBetweenLayers;
                        int lift = (int)(ZLiftDistance / ZLiftSpeed * 60000f);
                        int retract = (int)(ZLiftDistance / ZLiftSpeedRetract * 60000f);
                        total += lift;
                        total += retract;
                    }
                }
            }
            else
            {
                // Machine types other than DLP get the same average-per-layer estimate as the
                // override.
                total = nrOfLayers * AverageLayerTime;
            }
            return total / 1000;
        }
    }
}

/*
 * Holds the options for cutting a model into SLC contours. They cover slice geometry, contour
 * cleanup, how output is split across files, and text formatting. Each value is a field behind a
 * property. The property's attribute supplies the label key, the Export owner and the Slc section,
 * and numeric settings also get display bounds and a millimetre unit.
 */
using System;

namespace FCore.pelleria
{
    [Serializable]
    public sealed class FExportSlcSettings : FSubSettings
    {
        private float layerThickness = 0.05f;
        /// <summary>
        /// The default of 0.05 mm lies within the attribute's bounds of 0.001 to 10 mm.
        /// </summary>
        [RangeAttribute("LayerThickness", null, SettingOwner.Export, SettingSection.Slc, 3, 0.001f, 10d, 0.01f, "mm")]
        public float LayerThickness { get => layerThickness; set => layerThickness = value; }

        private float horizontalSizeCompensation = 0f;
        /// <summary>
        /// The bounds run from -10 to 10 mm, so negative values are allowed; the default is 0.
        /// </summary>
        [RangeAttribute("HorizontalSizeCompensation", null, SettingOwner.Export, SettingSection.Slc, 3, -10d, 10d, 0.01f, "mm")]
        public float HorizontalSizeCompensation { get => horizontalSizeCompensation; set => horizontalSizeCompensation = value; }

        private bool reduceCurves = true;
        [CheckOptionAttribute("ReduceCurves", null, SettingOwner.Export, SettingSection.Slc, false)]
        public bool ReduceCurves { get => reduceCurves; set => reduceCurves = value; }

        private float reduceCurvesAllowedError = 0.005f;
        /// <summary>
        /// Indented nests this under ReduceCurves, the option it belongs to; the default is 0.005
        /// mm.
        /// </summary>
        [RangeAttribute("MaximumDeviationFromCurve", null, SettingOwner.Export, SettingSection.Slc, 3, -10d, 10d, 0.01f, "mm", Indented = true)]
        public float ReduceCurvesAllowedError { get => reduceCurvesAllowedError; set => reduceCurvesAllowedError = value; }

        private bool removeIntersections = true;
        [CheckOptionAttribute("RemoveIntersections", null, SettingOwner.Export, SettingSection.Slc, false)]
        public bool RemoveIntersections { get => removeIntersections; set => removeIntersections = value; }

        private bool seperateFiles = false;
        [CheckOptionAttribute("ExportPartAsSeperateFile", null, SettingOwner.Export, SettingSection.Slc, false)]
        public bool SeperateFiles { get => seperateFiles; set => seperateFiles = value; }

        private bool seperateSupportFiles = false;
        [CheckOptionAttribute("ExportSupportsAsSeperateFile", null, SettingOwner.Export, SettingSection.Slc, true)]
        public bool SeperateSupportFiles { get => seperateSupportFiles; set => seperateSupportFiles = value; }

        private string seperateSupportFilesSuffix = Constants.FDefaultSuppSuffix;
        /// <summary>
        /// The attribute carries a literal ".slc", while the field starts from the shared constant.
        /// </summary>
        [TextAttribute("Suffix", null, SettingOwner.Export, SettingSection.Slc, ".slc", true)]
        public string SeperateSupportFilesSuffix { get => seperateSupportFilesSuffix; set => seperateSupportFilesSuffix = value; }

        /// <summary>
        /// With no initializer this starts at the enum's zero value, not at the LF set in the CLI
        /// settings.
        /// </summary>
        private FEndOfLineChar endOfLineChar;
        [EnumAttribute("EndOfLineChar", "EndOfLineCharDesc", SettingOwner.Export, SettingSection.Slc, typeof(FEndOfLineChar))]
        public FEndOfLineChar EndOfLineChar { get => endOfLineChar; set => endOfLineChar = value; }

        private bool firstLayerAtZ0 = false;
        /// <summary>
        /// Unlike the check options above, this one also names a description key.
        /// </summary>
        [CheckOptionAttribute("ExportFirstLayerAtZ0", "ExportFirstLayerAtZ0Desc", SettingOwner.Export, SettingSection.Slc, false)]
        public bool FirstLayerAtZ0 { get => firstLayerAtZ0; set => firstLayerAtZ0 = value; }
    }
}

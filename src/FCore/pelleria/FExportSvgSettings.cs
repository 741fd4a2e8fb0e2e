/*
 * Holds the SVG slice-export options: layer thickness, horizontal compensation, curve reduction
 * with its allowed error, and intersection removal. It also holds output choices labelled for
 * joining all layers in one file, zipping, polygons versus paths, millimetres versus pixels, and
 * cropping to the part bounding box. Each exposed property carries matching attributes from the
 * SettingPage/SettingKey and SettingOwner/SettingSection families. Setters store values as given,
 * with no validation, clamping or cross-checks between options.
 */
using System;
using FPackage;
using LogicNP.CryptoLicensing;
using OpenTK;

namespace FCore.pelleria
{
    /// <summary>
    /// [Serializable] is field-based, so the private field names and types define the stored form.
    /// </summary>
    [Serializable]
    public sealed class FExportSvgSettings : FSubSettings
    {
        /// <summary>
        /// The thickness, compensation, curve-reduction and intersection defaults match the Slc
        /// settings. The two classes hold separate copies, so changing one does not change the
        /// other.
        /// </summary>
        private float _LayerThickness = 0.05f;
        private float _HorizontalSizeCompensation = 0.0f;
        private bool _ReduceCurves = true;
        private float _AllowedError = 0.005f;
        /// <summary>
        /// All five output-choice flags start false.
        /// </summary>
        private bool _JoinAllSVGLayersInOneFile = false;
        private bool _ZipSliceExport = false;
        private bool _LayerAsSvgPolygons = false;
        private bool _SizeInMm = false;
        private bool _SizeLimitToBoundingBox = false;
        private bool _RemoveIntersections = true;

        public FExportSvgSettings()
        {
        }

        [ScaledMeasure("LayerThickness", null, SettingPage.AdvancedUserMode, SettingKey.Svg, 3, 0.001f, 10d, 0.01f, "mm")]
        [RangeAttribute("LayerThickness", null, SettingOwner.Export, SettingSection.Svg, 3, 0.001f, 10d, 0.01f, "mm")]
        public float LayerThickness
        {
            get { return _LayerThickness; }
            set
            {
                _LayerThickness = value;
            }
        }

        [ScaledMeasure("HorizontalSizeCompensation", null, SettingPage.AdvancedUserMode, SettingKey.Svg, 3, -10d, 10d, 0.01f, "mm")]
        [RangeAttribute("HorizontalSizeCompensation", null, SettingOwner.Export, SettingSection.Svg, 3, -10d, 10d, 0.01f, "mm")]
        public float HorizontalSizeCompensation
        {
            get { return _HorizontalSizeCompensation; }
            set
            {
                _HorizontalSizeCompensation = value;
            }
        }
        [ExtraFlagItem("ReduceCurves", null, SettingPage.AdvancedUserMode, SettingKey.Svg, false)]
        [CheckOptionAttribute("ReduceCurves", null, SettingOwner.Export, SettingSection.Svg, false)]
        public bool ReduceCurves
        {
            get { return _ReduceCurves; }
            set
            {
                _ReduceCurves = value;
            }
        }

        /// <summary>
        /// Only this property's attributes differ between the two families: the ScaledMeasure copy
        /// is hidden and the RangeAttribute copy is indented.
        /// </summary>
        [ScaledMeasure("MaximumDeviationFromCurve", null, SettingPage.AdvancedUserMode, SettingKey.Svg, 3, -10d, 10d, 0.01f, "mm", IsHidden = true)]
        [RangeAttribute("MaximumDeviationFromCurve", null, SettingOwner.Export, SettingSection.Svg, 3, -10d, 10d, 0.01f, "mm", Indented = true)]
        public float ReduceCurvesAllowedError
        {
            get { return _AllowedError; }
            set
            {
                _AllowedError = value;
            }
        }

        /// <summary>
        /// Joining layers and zipping are independent flags. Nothing in this class stops both from
        /// being set at once.
        /// </summary>
        [ExtraFlagItem("JoinAllSvgLayersInOneFile", null, SettingPage.AdvancedUserMode, SettingKey.Svg, false)]
        [CheckOptionAttribute("JoinAllSvgLayersInOneFile", null, SettingOwner.Export, SettingSection.Svg, false)]
        public bool JoinAllSVGLayersInOneFile
        {
            get { return _JoinAllSVGLayersInOneFile; }
            set
            {
                _JoinAllSVGLayersInOneFile = value;
            }
        }

        [ExtraFlagItem("ZipSliceExport", null, SettingPage.AdvancedUserMode, SettingKey.Svg, false)]
        [CheckOptionAttribute("ZipSliceExport", null, SettingOwner.Export, SettingSection.Svg, false)]
        public bool ZipSliceExport
        {
            get { return _ZipSliceExport; }
            set
            {
                _ZipSliceExport = value;
            }
        }

        /// <summary>
        /// A bool backs a choice between two labels, polygons or paths. SizeInMm uses the same
        /// pattern for its two labels.
        /// </summary>
        [LabeledItem("LayerAsSvgPolygons", "LayerAsSvgPath", null, SettingPage.AdvancedUserMode, SettingKey.Svg)]
        [ChoiceAttribute2("LayerAsSvgPolygons", "LayerAsSvgPath", null, SettingOwner.Export, SettingSection.Svg)]
        public bool LayerAsSvgPolygons
        {
            get { return _LayerAsSvgPolygons; }
            set
            {
                _LayerAsSvgPolygons = value;
            }
        }

        [LabeledItem("SizesInMm", "SizesInPixels", null, SettingPage.AdvancedUserMode, SettingKey.Svg)]
        [ChoiceAttribute2("SizesInMm", "SizesInPixels", null, SettingOwner.Export, SettingSection.Svg)]
        public bool SizeInMm
        {
            get { return _SizeInMm; }
            set
            {
                _SizeInMm = value;
            }
        }

        /// <summary>
        /// Unlike the two-label choices, this flag's attributes also carry a description key.
        /// </summary>
        [ExtraFlagItem("CropOutputToPartBoundingBox", "CropOutputToPartBoundingBoxDesc", SettingPage.AdvancedUserMode, SettingKey.Svg, false)]
        [CheckOptionAttribute("CropOutputToPartBoundingBox", "CropOutputToPartBoundingBoxDesc", SettingOwner.Export, SettingSection.Svg, false)]
        public bool SizeLimitToBoundingBox
        {
            get { return _SizeLimitToBoundingBox; }
            set
            {
                _SizeLimitToBoundingBox = value;
            }
        }

        /// <summary>
        /// This flag is the same as the one in the Slc settings, but it is stored separately under
        /// the Svg key and section.
        /// </summary>
        [ExtraFlagItem("RemoveIntersections", null, SettingPage.AdvancedUserMode, SettingKey.Svg, false)]
        [CheckOptionAttribute("RemoveIntersections", null, SettingOwner.Export, SettingSection.Svg, false)]
        public bool RemoveIntersections
        {
            get { return _RemoveIntersections; }
            set
            {
                _RemoveIntersections = value;
            }
        }
    }
}

/*
 * Holds the options for exporting slices as SVG. They cover slice geometry and contour cleanup,
 * whether layers go into one file or a zip, and how shapes and sizes are written. Each value is a
 * field behind a property. The property's attribute gives the label key, the Export owner and the
 * Svg section, and numeric settings also get bounds and a millimetre unit.
 */
using System;

namespace FCore.pelleria
{
    [Serializable]
    public sealed class FExportSvgSettings : FSubSettings
    {
        private float layerThickness = 0.05f;
        /// <summary>
        /// The default of 0.05 mm lies within the attribute's bounds of 0.001 to 10 mm.
        /// </summary>
        [RangeAttribute("LayerThickness", null, SettingOwner.Export, SettingSection.Svg, 3, 0.001f, 10d, 0.01f, "mm")]
        public float LayerThickness { get => layerThickness; set => layerThickness = value; }

        private float horizontalSizeCompensation = 0f;
        /// <summary>
        /// The bounds of -10 to 10 mm allow negative values; the default is 0.
        /// </summary>
        [RangeAttribute("HorizontalSizeCompensation", null, SettingOwner.Export, SettingSection.Svg, 3, -10d, 10d, 0.01f, "mm")]
        public float HorizontalSizeCompensation { get => horizontalSizeCompensation; set => horizontalSizeCompensation = value; }

        private bool reduceCurves = true;
        [CheckOptionAttribute("ReduceCurves", null, SettingOwner.Export, SettingSection.Svg, false)]
        public bool ReduceCurves { get => reduceCurves; set => reduceCurves = value; }

        private float reduceCurvesAllowedError = 0.005f;
        /// <summary>
        /// Indented nests this under ReduceCurves; the default is 0.005 mm.
        /// </summary>
        [RangeAttribute("MaximumDeviationFromCurve", null, SettingOwner.Export, SettingSection.Svg, 3, -10d, 10d, 0.01f, "mm", Indented = true)]
        public float ReduceCurvesAllowedError { get => reduceCurvesAllowedError; set => reduceCurvesAllowedError = value; }

        private bool joinAllSVGLayersInOneFile = false;
        [CheckOptionAttribute("JoinAllSvgLayersInOneFile", null, SettingOwner.Export, SettingSection.Svg, false)]
        public bool JoinAllSVGLayersInOneFile { get => joinAllSVGLayersInOneFile; set => joinAllSVGLayersInOneFile = value; }

        private bool zipSliceExport = false;
        [CheckOptionAttribute("ZipSliceExport", null, SettingOwner.Export, SettingSection.Svg, false)]
        public bool ZipSliceExport { get => zipSliceExport; set => zipSliceExport = value; }

        private bool layerAsSvgPolygons = false;
        /// <summary>
        /// The two labels name this bool's states: layers as polygon elements or as a path.
        /// </summary>
        [ChoiceAttribute2("LayerAsSvgPolygons", "LayerAsSvgPath", null, SettingOwner.Export, SettingSection.Svg)]
        public bool LayerAsSvgPolygons { get => layerAsSvgPolygons; set => layerAsSvgPolygons = value; }

        private bool sizeInMm = false;
        /// <summary>
        /// The two labels name this bool's states: sizes in millimetres or in pixels.
        /// </summary>
        [ChoiceAttribute2("SizesInMm", "SizesInPixels", null, SettingOwner.Export, SettingSection.Svg)]
        public bool SizeInMm { get => sizeInMm; set => sizeInMm = value; }

        private bool sizeLimitToBoundingBox = false;
        /// <summary>
        /// The only SVG check option that also names a description key.
        /// </summary>
        [CheckOptionAttribute("CropOutputToPartBoundingBox", "CropOutputToPartBoundingBoxDesc", SettingOwner.Export, SettingSection.Svg, false)]
        public bool SizeLimitToBoundingBox { get => sizeLimitToBoundingBox; set => sizeLimitToBoundingBox = value; }

        private bool removeIntersections = true;
        /// <summary>
        /// Uses the same label key and default as RemoveIntersections in the SLC settings.
        /// </summary>
        [CheckOptionAttribute("RemoveIntersections", null, SettingOwner.Export, SettingSection.Svg, false)]
        public bool RemoveIntersections { get => removeIntersections; set => removeIntersections = value; }
    }
}

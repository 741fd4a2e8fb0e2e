/*
 * Holds the SLC slice-export options: layer thickness, horizontal size compensation, curve
 * reduction with its allowed error, intersection removal, per-part and support-file splitting with
 * a suffix, the end-of-line character, and whether the first layer is exported at Z 0. Every
 * exposed property carries one attribute from the SettingPage/SettingKey family and one from the
 * SettingOwner/SettingSection family, with the same label and values in both. Keep the two copies
 * in step when editing either one. Setters store values as given without validation or clamping.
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
    public sealed class FExportSlcSettings : FSubSettings
    {
        /// <summary>
        /// The initializers give a fresh object its defaults. They run in the constructor before
        /// its empty body.
        /// </summary>
        private float _LayerThickness = 0.05f;
        private float _HorizontalSizeCompensation = 0.0f;
        private bool _ReduceCurves = true;
        /// <summary>
        /// The allowed error is stored independently of ReduceCurves. Turning curve reduction off
        /// leaves this value unchanged, and no setter reads the other field.
        /// </summary>
        private float _AllowedError = 0.005f;
        private bool _RemoveIntersections = true;
        private bool _ExportSeperateFile = false;
        private bool _ExportRedSupportsSeperately = false;
        /// <summary>
        /// The suffix default comes from the same encoded-string lookup key used by the Cli and Stl
        /// settings. It is evaluated each time an instance is constructed.
        /// </summary>
        private string _RedSupportsSeperatelySuffix = EncodedStringTable.LookupString(-2032641109);
        private bool _FirstLayerAtZ0 = false;
        /// <summary>
        /// There is no initializer, so the end-of-line choice starts at the enum's zero value.
        /// </summary>
        private FEndOfLineChar _eol;

        public FExportSlcSettings()
        {
        }

        [ScaledMeasure("LayerThickness", null, SettingPage.AdvancedUserMode, SettingKey.Slc, 3, 0.001f, 10d, 0.01f, "mm")]
        [RangeAttribute("LayerThickness", null, SettingOwner.Export, SettingSection.Slc, 3, 0.001f, 10d, 0.01f, "mm")]
        public float LayerThickness
        {
            get { return _LayerThickness; }
            set
            {
                _LayerThickness = value;
            }
        }

        /// <summary>
        /// Unlike LayerThickness, the attributes for this value list a negative lower number, -10.
        /// The field starts at 0.
        /// </summary>
        [ScaledMeasure("HorizontalSizeCompensation", null, SettingPage.AdvancedUserMode, SettingKey.Slc, 3, -10d, 10d, 0.01f, "mm")]
        [RangeAttribute("HorizontalSizeCompensation", null, SettingOwner.Export, SettingSection.Slc, 3, -10d, 10d, 0.01f, "mm")]
        public float HorizontalSizeCompensation
        {
            get { return _HorizontalSizeCompensation; }
            set
            {
                _HorizontalSizeCompensation = value;
            }
        }
        [ExtraFlagItem("ReduceCurves", null, SettingPage.AdvancedUserMode, SettingKey.Slc, false)]
        [CheckOptionAttribute("ReduceCurves", null, SettingOwner.Export, SettingSection.Slc, false)]
        public bool ReduceCurves
        {
            get { return _ReduceCurves; }
            set
            {
                _ReduceCurves = value;
            }
        }

        /// <summary>
        /// Only here do the two attribute copies differ beyond their enums: the ScaledMeasure copy
        /// is marked hidden and the RangeAttribute copy is marked indented.
        /// </summary>
        [ScaledMeasure("MaximumDeviationFromCurve", null, SettingPage.AdvancedUserMode, SettingKey.Slc, 3, -10d, 10d, 0.01f, "mm", IsHidden = true)]
        [RangeAttribute("MaximumDeviationFromCurve", null, SettingOwner.Export, SettingSection.Slc, 3, -10d, 10d, 0.01f, "mm", Indented = true)]
        public float ReduceCurvesAllowedError
        {
            get { return _AllowedError; }
            set
            {
                _AllowedError = value;
            }
        }

        [ExtraFlagItem("RemoveIntersections", null, SettingPage.AdvancedUserMode, SettingKey.Slc, false)]
        [CheckOptionAttribute("RemoveIntersections", null, SettingOwner.Export, SettingSection.Slc, false)]
        public bool RemoveIntersections
        {
            get { return _RemoveIntersections; }
            set
            {
                _RemoveIntersections = value;
            }
        }

        [ExtraFlagItem("ExportPartAsSeperateFile", null, SettingPage.AdvancedUserMode, SettingKey.Slc, false)]
        [CheckOptionAttribute("ExportPartAsSeperateFile", null, SettingOwner.Export, SettingSection.Slc, false)]
        public bool SeperateFiles
        {
            get { return _ExportSeperateFile; }
            set
            {
                _ExportSeperateFile = value;
            }
        }

        [ExtraFlagItem("ExportSupportsAsSeperateFile", null, SettingPage.AdvancedUserMode, SettingKey.Slc, true)]
        [CheckOptionAttribute("ExportSupportsAsSeperateFile", null, SettingOwner.Export, SettingSection.Slc, true)]
        public bool SeperateSupportFiles
        {
            get { return _ExportRedSupportsSeperately; }
            set
            {
                _ExportRedSupportsSeperately = value;
            }
        }

        /// <summary>
        /// The ".slc" passed here is an attribute argument. It is separate from the field's initial
        /// value, which comes from the lookup above.
        /// </summary>
        [CommentedItem("Suffix", null, SettingPage.AdvancedUserMode, SettingKey.Slc, ".slc", true)]
        [TextAttribute("Suffix", null, SettingOwner.Export, SettingSection.Slc, ".slc", true)]
        public string SeperateSupportFilesSuffix
        {
            get { return _RedSupportsSeperatelySuffix; }
            set
            {
                _RedSupportsSeperatelySuffix = value;
            }
        }

        [EnumSettingAttribute("EndOfLineChar", "EndOfLineCharDesc", SettingPage.AdvancedUserMode, SettingKey.Slc, typeof(FEndOfLineChar))]
        [EnumAttribute("EndOfLineChar", "EndOfLineCharDesc", SettingOwner.Export, SettingSection.Slc, typeof(FEndOfLineChar))]
        public FEndOfLineChar EndOfLineChar
        {
            get { return _eol; }
            set
            {
                _eol = value;
            }
        }

        /// <summary>
        /// Like the EndOfLineChar pair, both attributes here carry a description key as well as a
        /// label.
        /// </summary>
        [ExtraFlagItem("ExportFirstLayerAtZ0", "ExportFirstLayerAtZ0Desc", SettingPage.AdvancedUserMode, SettingKey.Slc, false)]
        [CheckOptionAttribute("ExportFirstLayerAtZ0", "ExportFirstLayerAtZ0Desc", SettingOwner.Export, SettingSection.Slc, false)]
        public bool FirstLayerAtZ0
        {
            get { return _FirstLayerAtZ0; }
            set
            {
                _FirstLayerAtZ0 = value;
            }
        }
    }
}

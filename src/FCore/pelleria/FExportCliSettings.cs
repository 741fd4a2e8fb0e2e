/*
 * Holds the CLI export options: unit scale, binary versus ASCII output, per-part and support-file
 * splitting with a support-file suffix, and the end-of-line character. Each setter stores its
 * value as given with no range check or clamping, so no limits in the attributes are enforced
 * here. Only the SettingPage/SettingKey attribute family is applied. The Slc, Svg and Ply settings
 * also tag their properties with SettingOwner/SettingSection attributes.
 */
using System;
using FPackage;
using System.Windows.Forms;
using FModule;
using FInterfaceLayer;
using OpenTK;

namespace FCore.pelleria
{
    /// <summary>
    /// [Serializable] is field-based, so renaming or retyping these private fields changes the
    /// stored form.
    /// </summary>
    [Serializable]
    public sealed class FExportCliSettings : FSubSettings
    {
        private float _Units = 0.005f;
        private bool _Binary = false;
        private bool _ExportSeperateFile = false;
        private bool _ExportRedSupportsSeperately = false;
        /// <summary>
        /// The default suffix comes from an encoded-string lookup that runs as a field initializer
        /// on every construction. The Slc and Stl settings use the same key.
        /// </summary>
        private string _RedSupportsSeperatelySuffix = EncodedStringTable.LookupString(-2032641109);
        /// <summary>
        /// The end-of-line choice is set to LF explicitly here. The Slc settings leave theirs at
        /// the enum's zero value.
        /// </summary>
        private FEndOfLineChar _eol = FEndOfLineChar.LF;

        public FExportCliSettings()
        {
        }

        [LabeledItem("Binary", "Ascii", null, SettingPage.AdvancedUserMode, SettingKey.Cli)]
        public bool Binary
        {
            get { return _Binary; }
            set
            {
                _Binary = value;
            }
        }

        /// <summary>
        /// Units starts at 0.005. The setter accepts any float, including values outside the
        /// numbers listed in this attribute.
        /// </summary>
        [ScaledMeasure("Units", null, SettingPage.AdvancedUserMode, SettingKey.Cli, 3, 0.0001f, 1d, 0.001f, "-")]
        public float Units
        {
            get { return _Units; }
            set
            {
                _Units = value;
            }
        }

        [ExtraFlagItem("ExportPartAsSeperateFile", null, SettingPage.AdvancedUserMode, SettingKey.Cli, false)]
        public bool SeperateFiles
        {
            get { return _ExportSeperateFile; }
            set
            {
                _ExportSeperateFile = value;
            }
        }

        [ExtraFlagItem("ExportSupportsAsSeperateFile", null, SettingPage.AdvancedUserMode, SettingKey.Cli, true)]
        public bool SeperateSupportFiles
        {
            get { return _ExportRedSupportsSeperately; }
            set
            {
                _ExportRedSupportsSeperately = value;
            }
        }

        [CommentedItem("Suffix", null, SettingPage.AdvancedUserMode, SettingKey.Cli, ".slc", true)]
        public string SeperateSupportFilesSuffix
        {
            get { return _RedSupportsSeperatelySuffix; }
            set
            {
                _RedSupportsSeperatelySuffix = value;
            }
        }

        [EnumSettingAttribute("EndOfLineChar", "EndOfLineCharDesc", SettingPage.AdvancedUserMode, SettingKey.Cli, typeof(FEndOfLineChar))]
        public FEndOfLineChar EndOfLineChar
        {
            get { return _eol; }
            set
            {
                _eol = value;
            }
        }
    }
}

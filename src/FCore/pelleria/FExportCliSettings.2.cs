/*
 * Keeps the CLI export options as plain fields behind properties. Each property carries an
 * attribute that gives its label key, places it under the Export owner and Cli section, and, for
 * numbers, gives display bounds and a unit. By default the output is not binary, the unit is
 * 0.005, parts and supports go into one file, and lines end with LF.
 */
using System;
using System.Text;

namespace FCore.pelleria
{
    [Serializable]
    public sealed class FExportCliSettings : FSubSettings
    {
        private bool binary = false;
        /// <summary>
        /// The two labels name the two states of this bool.
        /// </summary>
        [ChoiceAttribute2("Binary", "Ascii", null, SettingOwner.Export, SettingSection.Cli)]
        public bool Binary { get => binary; set => binary = value; }

        private float units = 0.005f;
        /// <summary>
        /// The default of 0.005 lies inside the attribute's bounds of 0.0001 to 1, with a step of
        /// 0.001.
        /// </summary>
        [RangeAttribute("Units", null, SettingOwner.Export, SettingSection.Cli, 3, 0.0001f, 1d, 0.001f, "-")]
        public float Units { get => units; set => units = value; }

        private bool seperateFiles = false;
        [CheckOptionAttribute("ExportPartAsSeperateFile", null, SettingOwner.Export, SettingSection.Cli, false)]
        public bool SeperateFiles { get => seperateFiles; set => seperateFiles = value; }

        private bool seperateSupportFiles = false;
        [CheckOptionAttribute("ExportSupportsAsSeperateFile", null, SettingOwner.Export, SettingSection.Cli, true)]
        public bool SeperateSupportFiles { get => seperateSupportFiles; set => seperateSupportFiles = value; }

        private string seperateSupportFilesSuffix = Constants.FDefaultSuppSuffix;
        /// <summary>
        /// The field starts from the shared suffix constant, while the attribute carries its own
        /// literal ".slc".
        /// </summary>
        [TextAttribute("Suffix", null, SettingOwner.Export, SettingSection.Cli, ".slc", true)]
        public string SeperateSupportFilesSuffix { get => seperateSupportFilesSuffix; set => seperateSupportFilesSuffix = value; }

        /// <summary>
        /// Starts at LF explicitly, whereas the SLC settings leave the same field at the enum's
        /// zero value.
        /// </summary>
        private FEndOfLineChar endOfLineChar = FEndOfLineChar.LF;
        [EnumAttribute("EndOfLineChar", "EndOfLineCharDesc", SettingOwner.Export, SettingSection.Cli, typeof(FEndOfLineChar))]
        public FEndOfLineChar EndOfLineChar { get => endOfLineChar; set => endOfLineChar = value; }
    }
}

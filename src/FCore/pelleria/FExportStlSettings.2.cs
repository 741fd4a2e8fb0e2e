/*
 * Holds the STL export options: file encoding, whether attached objects are included, and whether
 * parts and supports are split into separate files. It also holds the support file suffix and a
 * toggle that corrects Z to 0. Binary output and attached objects are on by default. Every
 * property except one is tagged with an attribute for the Export owner and Stl section.
 */
using System;
using System.Text;

namespace FCore.pelleria
{
    [Serializable]
    public sealed class FExportStlSettings : FSubSettings
    {
        private bool binary = true;
        [ChoiceAttribute2("BinaryStlDefault", "Ascii", null, SettingOwner.Export, SettingSection.Stl)]
        public bool Binary { get => binary; set => binary = value; }

        /// <summary>
        /// Carries no setting attribute, unlike every other property here, so no label, owner or
        /// section is declared for it.
        /// </summary>
        private bool includeAttObj = true;
        public bool IncludeAttachedObjects { get => includeAttObj; set => includeAttObj = value; }

        private bool seperateFiles = false;
        [CheckOptionAttribute("ExportStlSeperateFiles", null, SettingOwner.Export, SettingSection.Stl, false)]
        public bool SeperateFiles { get => seperateFiles; set => seperateFiles = value; }

        private bool seperateSupportFiles = false;
        [CheckOptionAttribute("ExportStlSeperateSupportFiles", null, SettingOwner.Export, SettingSection.Stl, true)]
        public bool SeperateSupportFiles { get => seperateSupportFiles; set => seperateSupportFiles = value; }

        private string seperateSupportFilesSuffix = Constants.FDefaultSuppSuffix;
        /// <summary>
        /// The attribute's literal is ".stl", while the field starts from the shared constant.
        /// </summary>
        [TextAttribute("Suffix", null, SettingOwner.Export, SettingSection.Stl, ".stl", true)]
        public string SeperateSupportFilesSuffix { get => seperateSupportFilesSuffix; set => seperateSupportFilesSuffix = value; }

        private bool zCorrection = false;
        [CheckOptionAttribute("ExportStlZCorrectTo0", null, SettingOwner.Export, SettingSection.Stl, false)]
        public bool ZCorrection { get => zCorrection; set => zCorrection = value; }
    }
}

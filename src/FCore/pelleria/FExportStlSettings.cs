/*
 * Holds the STL export options: binary output, inclusion of attached objects, per-part and
 * support-file splitting with a suffix, and Z correction. Each setter stores its value directly
 * with no checks. Every property except IncludeAttachedObjects carries matching attributes from
 * both setting families.
 */
using System;
using FPackage;

namespace FCore.pelleria
{
    /// <summary>
    /// [Serializable] is field-based, so the private field names and types define the stored form.
    /// </summary>
    [Serializable]
    public sealed class FExportStlSettings : FSubSettings
    {
        private bool _IncludeAttachedObjects = true;
        private bool _BinaryStl = true;
        private bool _ExportSeperateFile = false;
        private bool _ExportRedSupportsSeperately = false;
        /// <summary>
        /// The default suffix comes from the same encoded-string lookup as the Cli and Slc
        /// settings. The attributes below list ".stl" as their own argument.
        /// </summary>
        private string _RedSupportsSeperatelySuffix = EncodedStringTable.LookupString(-2032641109);
        /// <summary>
        /// ZCorrection starts false. This class only stores the flag and applies no Z adjustment
        /// itself.
        /// </summary>
        private bool _ZCorrection = false;

        public FExportStlSettings()
        {
        }

        [LabeledItem("BinaryStlDefault", "Ascii", null, SettingPage.AdvancedUserMode, SettingKey.Stl)]
        [ChoiceAttribute2("BinaryStlDefault", "Ascii", null, SettingOwner.Export, SettingSection.Stl)]
        public bool Binary
        {
            get { return _BinaryStl; }
            set
            {
                _BinaryStl = value;
            }
        }

        /// <summary>
        /// This property has no setting attributes, so it is not tagged for either settings family.
        /// It starts true.
        /// </summary>
        public bool IncludeAttachedObjects
        {
            get { return _IncludeAttachedObjects; }
            set
            {
                _IncludeAttachedObjects = value;
            }
        }

        [ExtraFlagItem("ExportStlSeperateFiles", null, SettingPage.AdvancedUserMode, SettingKey.Stl, false)]
        [CheckOptionAttribute("ExportStlSeperateFiles", null, SettingOwner.Export, SettingSection.Stl, false)]
        public bool SeperateFiles
        {
            get { return _ExportSeperateFile; }
            set
            {
                _ExportSeperateFile = value;
            }
        }

        /// <summary>
        /// Support splitting is held apart from part splitting, so either flag can be on without
        /// the other.
        /// </summary>
        [ExtraFlagItem("ExportStlSeperateSupportFiles", null, SettingPage.AdvancedUserMode, SettingKey.Stl, true)]
        [CheckOptionAttribute("ExportStlSeperateSupportFiles", null, SettingOwner.Export, SettingSection.Stl, true)]
        public bool SeperateSupportFiles
        {
            get { return _ExportRedSupportsSeperately; }
            set
            {
                _ExportRedSupportsSeperately = value;
            }
        }

        [CommentedItem("Suffix", null, SettingPage.AdvancedUserMode, SettingKey.Stl, ".stl", true)]
        [TextAttribute("Suffix", null, SettingOwner.Export, SettingSection.Stl, ".stl", true)]
        public string SeperateSupportFilesSuffix
        {
            get { return _RedSupportsSeperatelySuffix; }
            set
            {
                _RedSupportsSeperatelySuffix = value;
            }
        }

        [ExtraFlagItem("ExportStlZCorrectTo0", null, SettingPage.AdvancedUserMode, SettingKey.Stl, false)]
        [CheckOptionAttribute("ExportStlZCorrectTo0", null, SettingOwner.Export, SettingSection.Stl, false)]
        public bool ZCorrection
        {
            get { return _ZCorrection; }
            set
            {
                _ZCorrection = value;
            }
        }
    }
}

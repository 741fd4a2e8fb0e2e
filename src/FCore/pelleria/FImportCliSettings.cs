/*
 * Holds the options for importing CLI files. A top-level choice decides between importing the file
 * as is and converting it to a mesh. Indented options beneath that choice set the XY resolution,
 * whether to keep the source file, mesh reduction with a percentage, and multithreading. Defaults
 * keep the import choice and multithreading on, and reduction off at 70 percent.
 */
using System;

namespace FCore.pelleria
{
    [Serializable]
    public sealed class FImportCliSettings : FSubSettings
    {
        /// <summary>
        /// Defaults to true, which is the first of the two labels on the choice below.
        /// </summary>
        private bool importSLC = true;
        // Each setting carries both attribute families: the import prompt (SettingsEditor) reads the first, the configuration dialog's import page (StyleGroup) the second.
        [ChoiceAttribute2("ImportCli", "ConvertToMesh", null, SettingOwner.Import, SettingSection.Cli)]
        [LabeledItem("ImportCli", "ConvertToMesh", null, SettingPage.OptionsImport, SettingKey.Cli)]
        public bool ImportSLC { get => importSLC; set => importSLC = value; }

        private float xyResolution = 0.1f;
        /// <summary>
        /// The default of 0.1 mm lies within the 0.01 to 10 mm bounds that both attributes repeat.
        /// </summary>
        [RangeAttribute("XYResolution", null, SettingOwner.Import, SettingSection.Cli, 3, 0.01f, 10d, 0.01f, "mm", Indented = true)]
        [ScaledMeasure("XYResolution", null, SettingPage.OptionsImport, SettingKey.Cli, 3, 0.01f, 10d, 0.01f, "mm")]
        public float XYResolution { get => xyResolution; set => xyResolution = value; }

        private bool keepSLCFile = false;
        /// <summary>
        /// Indented nests this under the import choice in the prompt layout; the configuration page
        /// attribute has no such flag.
        /// </summary>
        [CheckOptionAttribute("KeepCliFile", null, SettingOwner.Import, SettingSection.Cli, false, Indented = true)]
        [ExtraFlagItem("KeepCliFile", null, SettingPage.OptionsImport, SettingKey.Cli, false)]
        public bool KeepSLCFile { get => keepSLCFile; set => keepSLCFile = value; }

        private bool reduceMesh = false;
        [CheckOptionAttribute("ReduceMesh", null, SettingOwner.Import, SettingSection.Cli, false, Indented = true)]
        [ExtraFlagItem("ReduceMesh", null, SettingPage.OptionsImport, SettingKey.Cli, false)]
        public bool ReduceMesh { get => reduceMesh; set => reduceMesh = value; }

        /// <summary>
        /// The default of 70 lies within the 10 to 99 bounds that both attributes repeat, with
        /// whole-number steps of 1, although the field is a float.
        /// </summary>
        private float reduceMeshPct = 70f;
        [RangeAttribute("Percentage", null, SettingOwner.Import, SettingSection.Cli, 0, 10d, 99d, 1d, "%", Indented = true)]
        [ScaledMeasure("Percentage", null, SettingPage.OptionsImport, SettingKey.Cli, 0, 10d, 99d, 1d, "%")]
        public float ReduceMeshPct { get => reduceMeshPct; set => reduceMeshPct = value; }

        /// <summary>
        /// On by default; both attributes give the same label key.
        /// </summary>
        private bool useMultiThreading = true;
        [CheckOptionAttribute("UseMultiThreadingForCalculation", null, SettingOwner.Import, SettingSection.Cli, false, Indented = true)]
        [ExtraFlagItem("UseMultiThreadingForCalculation", null, SettingPage.OptionsImport, SettingKey.Cli, false)]
        public bool UseMultiThreading { get => useMultiThreading; set => useMultiThreading = value; }
    }
}

using System;

namespace FCore.pelleria
{
    [Serializable]
    public sealed class FImportCliSettings : FSubSettings
    {
        private bool importSLC = true;
        [ChoiceAttribute2("ImportCli", "ConvertToMesh", null, SettingOwner.Import, SettingSection.Cli)]
        public bool ImportSLC { get => importSLC; set => importSLC = value; }

        /// <summary>
        /// The default XY resolution is 0.1 mm, so a 10 mm span covers 100 steps.
        /// </summary>
        private float xyResolution = 0.1f;
        [RangeAttribute("XYResolution", null, SettingOwner.Import, SettingSection.Cli, 3, 0.01f, 10d, 0.01f, "mm", Indented = true)]
        public float XYResolution { get => xyResolution; set => xyResolution = value; }

        private bool keepSLCFile = false;
        [CheckOptionAttribute("KeepCliFile", null, SettingOwner.Import, SettingSection.Cli, false, Indented = true)]
        public bool KeepSLCFile { get => keepSLCFile; set => keepSLCFile = value; }

        private bool reduceMesh = false;
        [CheckOptionAttribute("ReduceMesh", null, SettingOwner.Import, SettingSection.Cli, false, Indented = true)]
        public bool ReduceMesh { get => reduceMesh; set => reduceMesh = value; }

        /// <summary>
        /// Stored as a float even though it holds a percentage. The default is 70.
        /// </summary>
        private float reduceMeshPct = 70f;
        [RangeAttribute("Percentage", null, SettingOwner.Import, SettingSection.Cli, 0, 10d, 99d, 1d, "%", Indented = true)]
        public float ReduceMeshPct { get => reduceMeshPct; set => reduceMeshPct = value; }

        private bool useMultiThreading = true;
        [CheckOptionAttribute("UseMultiThreadingForCalculation", null, SettingOwner.Import, SettingSection.Cli, false, Indented = true)]
        public bool UseMultiThreading { get => useMultiThreading; set => useMultiThreading = value; }
    }
}

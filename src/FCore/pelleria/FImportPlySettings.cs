using System;

namespace FCore.pelleria
{
    [Serializable]
    public sealed class FImportPlySettings : FSubSettings
    {
        /// <summary>
        /// Millimetre is the default unit for imported PLY data.
        /// </summary>
        private FUnit importUnit = FUnit.Millimeters;
        // Each setting carries both attribute families: the import prompt (SettingsEditor) reads the first, the configuration dialog's import page (StyleGroup) the second.
        [EnumAttribute("Unit", "SelectUnit", SettingOwner.Import, SettingSection.Ply, typeof(FUnit))]
        [EnumSettingAttribute("Unit", "SelectUnit", SettingPage.OptionsImport, SettingKey.Ply, typeof(FUnit))]
        public FUnit ImportUnit { get => importUnit; set => importUnit = value; }
    }
}

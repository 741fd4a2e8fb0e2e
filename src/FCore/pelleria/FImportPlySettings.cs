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
        [EnumAttribute("Unit", "SelectUnit", SettingOwner.Import, SettingSection.Ply, typeof(FUnit))]
        public FUnit ImportUnit { get => importUnit; set => importUnit = value; }
    }
}

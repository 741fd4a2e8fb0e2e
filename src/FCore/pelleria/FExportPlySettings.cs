/*
 * Holds one PLY export option, a binary flag that starts true. It is tagged with attributes from
 * both setting families, using the same two labels in each.
 */
using System;
using FPackage;

namespace FCore.pelleria
{
    [Serializable]
    public sealed class FExportPlySettings : FSubSettings
    {
        private bool _BinaryStl = true;

        public FExportPlySettings()
        {
        }

        [LabeledItem("BinaryStlDefault", "Ascii", null, SettingPage.AdvancedUserMode, SettingKey.Ply)]
        [ChoiceAttribute2("BinaryStlDefault", "Ascii", null, SettingOwner.Export, SettingSection.Ply)]
        public bool Binary
        {
            get { return _BinaryStl; }
            set
            {
                _BinaryStl = value;
            }
        }
    }
}

/*
 * Holds the single PLY export choice between binary and ASCII output, binary by default, under the
 * Export owner and Ply section.
 */
using System;
using System.Text;

namespace FCore.pelleria
{
    [Serializable]
    public sealed class FExportPlySettings : FSubSettings
    {
        private bool binary = true;
        /// <summary>
        /// Reuses the STL label key for the binary choice.
        /// </summary>
        [ChoiceAttribute2("BinaryStlDefault", "Ascii", null, SettingOwner.Export, SettingSection.Ply)]
        public bool Binary { get => binary; set => binary = value; }
    }
}

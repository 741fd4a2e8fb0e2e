/*
 * Three small settings holders, each exposing attributed properties that read and write a private
 * field; SettingEntry and MachineRecord derive from SettingsBase, PartOptions from PartBase.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.Data;
using global::System.Drawing;
using global::System.Linq;
using global::System.Text;
using global::System.Threading.Tasks;
using global::System.Windows.Forms;

    sealed class SettingEntry : SettingsBase
    {
        [Choice("SettingType", null, typeof(FCore.pelleria.FSettingType), false)]
        public FCore.pelleria.FSettingType SettingType { get => this.settingType; set => this.settingType = value; }
        [PropertyValueConverter("Name", null)]
        public string Name { get => this.name; set => this.name = value; }

        FCore.pelleria.FSettingType settingType;
        /// <summary>
        /// The default name is fetched from resources by a numeric id when an entry is constructed.
        /// </summary>
        string name = ResourceStrings.GetString(1582527667);
    }

    sealed class MachineRecord : SettingsBase
    {
        [GuidConverter("MachineId", null)]
        public Guid MachineId { get => this.machineId; set => this.machineId = value; }

        /// <summary>
        /// Starts as Guid.Empty until a caller assigns an id.
        /// </summary>
        Guid machineId = Guid.Empty;
    }

    sealed class PartOptions : PartBase
    {
        [PartOnly("PartOnly", null)]
        public bool PartOnly { get => this.partOnly; set => this.partOnly = value; }

        /// <summary>
        /// Defaults to false until set.
        /// </summary>
        bool partOnly;
    }

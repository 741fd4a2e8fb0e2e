/*
 * Holds one setting as a type, a name and a value, each property tagged with its editor: an enum
 * editor for the type, string editors for the rest.
 */
using FCore.pelleria;

internal sealed class SettingItem2 : AttributeDescriber
{
    /// <summary>
    /// Name and value start empty rather than null.
    /// </summary>
    private string value = "";
    private FSettingType settingType;
    private string name = "";

    public SettingItem2() { }

    [@EnumSetting("SettingType", null, typeof(FSettingType), false)]
    public FSettingType SettingType {
        get { return settingType; }
        set { settingType = value; }
    }

    [StringPropertyEditor("Name", null)]
    public string Name {
        get { return name; }
        set { name = value; }
    }

    [StringPropertyEditor("Value", null)]
    public string Value {
        get { return this.value; }
        set { this.value = value; }
    }
}

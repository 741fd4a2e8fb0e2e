/*
 * Holds one setting change as a setting type, a property name and a text value, which
 * SettingCommand.ApplySetting uses to pick the target object, find the property and parse the
 * value.
 */
using FCore.pelleria;

internal sealed class SettingEntry2 : SettingsBase
{
    private FSettingType fsettingtype;
    /// <summary>
    /// Name and Value start as "nil" until set, and SettingType starts at the enum's zero value.
    /// </summary>
    private string varname = "nil";
    private string varvalue = "nil";

    public SettingEntry2()
    {
    }

    [Choice("SettingType", null, typeof(FSettingType), false)]
    public FSettingType SettingType
    {
        get
        {
            return this.fsettingtype;
        }
        set
        {
            this.fsettingtype = value;
        }
    }

    [PropertyValueConverter("Name", null)]
    public string Name
    {
        get
        {
            return this.varname;
        }
        set
        {
            this.varname = value;
        }
    }

    [PropertyValueConverter("Value", null)]
    public string Value
    {
        get
        {
            return this.varvalue;
        }
        set
        {
            this.varvalue = value;
        }
    }
}

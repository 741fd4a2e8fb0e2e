/// <summary>
/// Holds two editable values, a setting type and a name that defaults to "GEN", each exposed
/// through a plain property whose attribute selects an enum or string editor for code that reads
/// AttributeDescriber attributes.
/// </summary>
internal sealed class SettingItem3 : AttributeDescriber
{
    private FCore.pelleria.FSettingType settingtype;
    private string m_name="GEN";

    public SettingItem3()
    {
    }

    [@EnumSetting("SettingType", null, typeof(FCore.pelleria.FSettingType), false)]
    public FCore.pelleria.FSettingType SettingType
    {
        get
        {
            return settingtype;
        }
        set
        {
            settingtype = value;
        }
    }

    [StringPropertyEditor("Name", null)]
    public string Name
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
        }
    }
}

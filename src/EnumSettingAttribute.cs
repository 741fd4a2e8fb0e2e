using System;

/// <summary>
/// Marks an enum settings property: the configuration page shows it as a combo box of the values of
/// EnumType (EnumHelper).
/// </summary>
internal sealed class EnumSettingAttribute : SettingBindingAttribute
{
    private Type enumType;

    public EnumSettingAttribute(string title, string description, SettingPage page, SettingKey key, Type enumType)
        : base(title, description, page, key)
    {
        EnumType = enumType;
    }

    /// <summary>
    /// The enum whose values the combo box offers.
    /// </summary>
    public Type EnumType
    {
        get
        {
            return enumType;
        }
        set
        {
            enumType = value;
        }
    }
}

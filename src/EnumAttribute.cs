using System;

/// <summary>
/// Marks an enum settings property: the configuration page shows it as a drop-down of the values
/// of EnumType (ChoiceItemFactory).
/// </summary>
internal sealed class EnumAttribute : ListItemBase
{
    private Type enumType;

    public EnumAttribute(string title, string description, SettingOwner owner, SettingSection section, Type enumType)
        : base(title, description, owner, section)
    {
        EnumType = enumType;
    }

    /// <summary>
    /// The enum whose values the drop-down offers.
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

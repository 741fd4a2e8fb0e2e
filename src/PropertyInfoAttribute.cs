using System;

/// <summary>
/// Display text of an enum value or a property: the description shown instead of the member name,
/// an optional subtitle and an optional type whose icon is shown beside it (ChoiceItemFactory).
/// </summary>
[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
internal sealed class PropertyInfoAttribute : Attribute
{
    private string description;
    private string iconData;
    private Type iconType;

    public PropertyInfoAttribute(string description, string iconData = null, Type iconType = null)
    {
        this.description = description;
        this.iconData = iconData;
        this.iconType = iconType;
    }

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }

    public string IconData
    {
        get
        {
            return iconData;
        }
        set
        {
            iconData = value;
        }
    }

    public Type IconType
    {
        get
        {
            return iconType;
        }
        set
        {
            iconType = value;
        }
    }

    /// <summary>
    /// The icon type under the name the attribute's named argument uses.
    /// </summary>
    public Type type
    {
        get
        {
            return iconType;
        }
        set
        {
            iconType = value;
        }
    }
}

/// <summary>
/// Describes one boolean setting by a type name, current and default values, tooltip, display name,
/// and visible and enabled flags. Every property reads and writes its field directly, so the
/// booleans start false and the strings null until set.
/// </summary>
internal sealed class SettingDescriptor
{
    private string valueType;

    private bool currentValue;

    private bool defaultValue;

    private string toolTip;

    private string showName;

    private bool isVisible;

    private bool isEnabled;

    /// <summary>
    /// ValueType is free text; nothing here ties it to the bool kept in currentvalue.
    /// </summary>
    public string ValueType
    {
        get
        {
            return valueType;
        }
        set
        {
            valueType = value;
        }
    }

    public bool currentvalue
    {
        get
        {
            return currentValue;
        }
        set
        {
            currentValue = value;
        }
    }

    public bool defaultvalue
    {
        get
        {
            return defaultValue;
        }
        set
        {
            defaultValue = value;
        }
    }

    public string tooltip
    {
        get
        {
            return toolTip;
        }
        set
        {
            toolTip = value;
        }
    }

    public string showname
    {
        get
        {
            return showName;
        }
        set
        {
            showName = value;
        }
    }

    public bool visible
    {
        get
        {
            return isVisible;
        }
        set
        {
            isVisible = value;
        }
    }

    public bool enable
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }
}

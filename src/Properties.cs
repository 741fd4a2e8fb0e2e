/// <summary>
/// Holds two plain data types. ParameterDescriptor2 describes one numeric parameter: current value,
/// default, range, alarm limits, step, decimal places, tooltip, display name, unit, visibility and
/// enabled state. OffsetPoint pairs a Vector33 position with three float offsets. Neither type
/// checks or clamps anything, so every setter and the constructor store values exactly as given.
/// </summary>
internal sealed class ParameterDescriptor2
{
    string valueType;

    /// <summary>
    /// The setter does not keep this within minValue..maxValue, and nothing checks that minValue
    /// &lt;= maxValue.
    /// </summary>
    double currentValue;

    double defaultValue;

    double maxValue;

    double minValue;

    /// <summary>
    /// The alarm limits are separate from the range limits, and nothing requires them to fall
    /// inside it.
    /// </summary>
    double maxAlarmValue;

    double minAlarmValue;

    double stepValue;

    /// <summary>
    /// A count of decimal places; negative values are not rejected.
    /// </summary>
    int decimals;

    string toolTip;

    string showName;

    string unit;

    bool isVisible;

    bool isEnabled;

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

    public double currentvalue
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

    public double defaultvalue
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

    public double maxvalue
    {
        get
        {
            return maxValue;
        }
        set
        {
            maxValue = value;
        }
    }

    public double minvalue
    {
        get
        {
            return minValue;
        }
        set
        {
            minValue = value;
        }
    }

    public double maxalarmvalue
    {
        get
        {
            return maxAlarmValue;
        }
        set
        {
            maxAlarmValue = value;
        }
    }

    public double minalarmvalue
    {
        get
        {
            return minAlarmValue;
        }
        set
        {
            minAlarmValue = value;
        }
    }

    public double stepvalue
    {
        get
        {
            return stepValue;
        }
        set
        {
            stepValue = value;
        }
    }

    /// <summary>
    /// The @ prefix lets the C# keyword decimal be used as a property name.
    /// </summary>
    public int @decimal
    {
        get
        {
            return decimals;
        }
        set
        {
            decimals = value;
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

    public string Unit
    {
        get
        {
            return unit;
        }
        set
        {
            unit = value;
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

/// <summary>
/// Stores a position and X, Y and Z offsets in public mutable fields, set together by the
/// constructor.
/// </summary>
internal sealed class OffsetPoint : ObjectBase
{
    public Vector33 Position;

    public float OffsetX;

    public float OffsetY;

    public float OffsetZ;

    public OffsetPoint(float offsetX, float offsetY, float offsetZ, Vector33 position)
    {
        Position = position;
        OffsetX = offsetX;
        OffsetY = offsetY;
        OffsetZ = offsetZ;
    }
}

/// <summary>
/// A plain holder for one tool parameter's display and value data, such as its name, unit, value
/// type, limits, alarm limits, step and decimals. Each property reads and writes its private field
/// directly with no checks. Nothing keeps the current value within the limits, the alarm limits
/// within the hard ones, or the step positive. Strings start null, and numbers and flags start at
/// zero or false until set.
/// </summary>
internal sealed class ToolParameter
{
    private double maxValue;

    private double minValue;

    private double maxAlarmValue;

    private double minAlarmValue;

    private double stepValue;

    private int decimals;

    private string tooltipText;

    private string showName;

    private string unit;

    private bool isVisible;

    private bool isEnabled;

    private double currentValue;

    private double defaultValue;

    /// <summary>
    /// Free text. Nothing here checks it against the numeric values.
    /// </summary>
    private string valueType;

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

    /// <summary>
    /// The property names differ from their fields mostly in case, for example currentvalue over
    /// currentValue, so edit the one you mean.
    /// </summary>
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

    /// <summary>
    /// The alarm limits are stored apart from minvalue and maxvalue, and no order between them is
    /// enforced.
    /// </summary>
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
    /// The @ prefix lets the C# keyword decimal serve as the property name. It holds the count of
    /// decimals.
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
            return tooltipText;
        }

        set
        {
            tooltipText = value;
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

    /// <summary>
    /// Visible and enabled are separate flags, so a parameter can be shown while disabled.
    /// </summary>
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

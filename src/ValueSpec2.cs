/// <summary>
/// Describes one numeric value: its kind, current and default values, a min/max range, min/max
/// alarm limits, a step size and a decimal count. It also holds tooltip, display name and unit
/// text, plus visibility and enabled flags. Each property reads or writes its backing field
/// directly: there is no clamping to the range, no check that min is below max and no rounding to
/// the decimal count, so the caller must keep these values consistent. The decimal count needs the
/// @ prefix because decimal is a C# keyword. Until set, numbers are zero, strings null and flags
/// false.
/// </summary>
internal sealed class ValueSpec2
{
    private string kind;
    private double currentValue;
    private double defaultValue;
    private double maxValue;
    private double minValue;
    private double maxAlarmValue;
    private double minAlarmValue;
    private double stepValue;
    private int decimals;
    private string toolTip;
    private string showName;
    private string unitText;
    private bool isVisible;
    private bool isEnabled;

    public string Kind
    {
        get
        {
            return kind;
        }
        set
        {
            kind = value;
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

    public string unit
    {
        get
        {
            return unitText;
        }
        set
        {
            unitText = value;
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

/// <summary>
/// A plain holder with no validation. Nothing keeps currentvalue within minvalue and maxvalue,
/// checks that the alarm limits lie inside that range, or requires stepvalue to be positive.
/// Callers must enforce these relations themselves.
/// </summary>
internal sealed class CenterRadiusValue
{
    private string typeName;

    private double currentValue;

    private double defaultValue;

    private double maxValue;

    private double minValue;

    private double maxAlarmValue;

    private double minAlarmValue;

    private double stepValue;

    private int decimals;

    private string tooltipText;

    private string displayName;

    private string unitName;

    private bool isVisible;

    private bool isEnabled;

    public string type
    {
        get
        {
            return typeName;
        }
        set
        {
            typeName = value;
        }
    }

    /// <summary>
    /// Stored exactly as given: it is not rounded to the decimal count or snapped to stepvalue.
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
    /// The @ prefix is required because decimal is a C# keyword. The member name is still
    /// "decimal".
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
            return displayName;
        }
        set
        {
            displayName = value;
        }
    }

    public string unit
    {
        get
        {
            return unitName;
        }
        set
        {
            unitName = value;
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

/// <summary>
/// Holds the settings of one floating-point parameter: its current and default value, its allowed
/// and alarm ranges, a step size, a decimals count, display texts, and visibility and enabled
/// flags. Every property only reads or writes its backing field. Nothing clamps currentvalue to
/// minvalue..maxvalue, orders the bounds or relates the alarm bounds to them. Values are kept as
/// double, so a step such as 0.1 is stored with binary rounding.
/// </summary>
internal sealed class NumericParameter10
{
    private string dataType;

    /// <summary>
    /// All double fields start at 0.0 until set.
    /// </summary>
    private double currentValue;

    private double defaultValue;

    private double maxValue;

    private double minValue;

    private double maxAlarmValue;

    private double minAlarmValue;

    private double stepValue;

    /// <summary>
    /// Stored only; nothing in this class rounds currentValue or any other value to this many
    /// decimals.
    /// </summary>
    private int decimals;

    private string toolTip;

    private string showName;

    private string unitText;

    /// <summary>
    /// Both flags are false until set, the default for bool fields.
    /// </summary>
    private bool isVisible;

    private bool isEnabled;

    public string DataType
    {
        get
        {
            return dataType;
        }
        set
        {
            dataType = value;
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
    /// Named with @ because decimal is a C# keyword; callers see the member as decimal.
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

/// <summary>
/// Holds the settings of one numeric parameter: current and default values, min and max limits,
/// alarm limits, step, number of decimals, display text (tool tip, shown name, unit) and visible
/// and enabled flags. Every property only reads or writes its own backing field, with no checks, so
/// nothing keeps the current value within the limits, the min below the max or the step positive.
/// Until set, the numbers are 0, the strings null and the flags false.
/// </summary>
internal sealed class NumericParameter7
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

    /// <summary>
    /// Kind is a free string; nothing here checks its value.
    /// </summary>
    public string Kind
    {
        get
        {
            return this.kind;
        }
        set
        {
            this.kind = value;
        }
    }

    public double currentvalue
    {
        get
        {
            return this.currentValue;
        }
        set
        {
            this.currentValue = value;
        }
    }

    public double defaultvalue
    {
        get
        {
            return this.defaultValue;
        }
        set
        {
            this.defaultValue = value;
        }
    }

    public double maxvalue
    {
        get
        {
            return this.maxValue;
        }
        set
        {
            this.maxValue = value;
        }
    }

    public double minvalue
    {
        get
        {
            return this.minValue;
        }
        set
        {
            this.minValue = value;
        }
    }

    public double maxalarmvalue
    {
        get
        {
            return this.maxAlarmValue;
        }
        set
        {
            this.maxAlarmValue = value;
        }
    }

    public double minalarmvalue
    {
        get
        {
            return this.minAlarmValue;
        }
        set
        {
            this.minAlarmValue = value;
        }
    }

    public double stepvalue
    {
        get
        {
            return this.stepValue;
        }
        set
        {
            this.stepValue = value;
        }
    }

    /// <summary>
    /// The @ prefix lets the keyword decimal serve as the property name; it holds the decimal count
    /// as an int, with no range check.
    /// </summary>
    public int @decimal
    {
        get
        {
            return this.decimals;
        }
        set
        {
            this.decimals = value;
        }
    }

    public string tooltip
    {
        get
        {
            return this.toolTip;
        }
        set
        {
            this.toolTip = value;
        }
    }

    public string showname
    {
        get
        {
            return this.showName;
        }
        set
        {
            this.showName = value;
        }
    }

    public string Unit
    {
        get
        {
            return this.unitText;
        }
        set
        {
            this.unitText = value;
        }
    }

    /// <summary>
    /// visible and enable are only stored; nothing here reacts when they change.
    /// </summary>
    public bool visible
    {
        get
        {
            return this.isVisible;
        }
        set
        {
            this.isVisible = value;
        }
    }

    public bool enable
    {
        get
        {
            return this.isEnabled;
        }
        set
        {
            this.isEnabled = value;
        }
    }
}

/// <summary>
/// Holds one numeric setting as plain mutable state: a data type label, current and default values,
/// max and min bounds, max and min alarm values, a step, a decimal-place count, display strings for
/// tooltip, name and unit, and visible and enabled flags. Every property reads and writes its
/// backing field directly, with no checks, events or conversions. Callers therefore keep
/// relationships such as min not above max, or the current value within bounds, themselves. Until
/// assigned, the doubles and the decimal count are 0, the strings are null and both flags are
/// false.
/// </summary>
internal sealed class NumericParameter5
{
    private string dataType;

    private double currentValue;

    private double defaultValue;

    private double maxValue;

    private double minValue;

    private double maxAlarmValue;

    private double minAlarmValue;

    private double stepValue;

    /// <summary>
    /// This is stored as given, with no range check, so a negative count stays negative.
    /// </summary>
    private int decimalPlaces;

    private string tooltipText;

    private string showName;

    private string unit;

    private bool isVisible;

    private bool isEnabled;


    public string DataType
    {
        get
        {
            return this.dataType;
        }
        set
        {
            this.dataType = value;
        }
    }

    /// <summary>
    /// Reflection over the public properties reports these lowercase names, not the field names
    /// behind them.
    /// </summary>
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

    /// <summary>
    /// The step is stored apart from the bounds, and nothing here requires it to be positive.
    /// </summary>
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

    public int @decimal
    {
        get
        {
            return this.decimalPlaces;
        }
        set
        {
            this.decimalPlaces = value;
        }
    }

    public string tooltip
    {
        get
        {
            return this.tooltipText;
        }
        set
        {
            this.tooltipText = value;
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
            return this.unit;
        }
        set
        {
            this.unit = value;
        }
    }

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

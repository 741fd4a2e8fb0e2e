/// <summary>
/// Stores one numeric setting as plain mutable state: a type string, current and default values,
/// upper and lower limits, upper and lower alarm values, a step, a count of decimal places,
/// tooltip, display name, unit text, and visible and enabled flags. Each property reads or writes
/// its field directly with no validation. No ordering such as minvalue ≤ currentvalue ≤ maxvalue,
/// and no rule that alarm values sit inside the limits, is enforced here, so whoever fills the
/// object must keep those.
/// </summary>
internal sealed class MonitoredParameter
{
    private string parameterType;
    /// <summary>
    /// All doubles start at 0.0 and decimalPlaces at 0, so an unset instance has min, max and step
    /// all equal to 0.
    /// </summary>
    private double currentValue;
    private double defaultValue;
    private double maxValue;
    private double minValue;
    private double maxAlarmValue;
    private double minAlarmValue;
    private double stepValue;
    private int decimalPlaces;
    private string toolTip;
    private string showName;
    private string unit;
    private bool isVisible;
    private bool isEnabled;
    public string ParameterType
    {
        get
        {
            return this.parameterType;
        }
        set
        {
            this.parameterType = value;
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
    /// The @ prefix lets the C# keyword decimal serve as the property name, so reflection sees it
    /// as "decimal". It holds an int count of places, not a decimal value.
    /// </summary>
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
    /// <summary>
    /// Unit, like tooltip and showname, is plain text and starts null.
    /// </summary>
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

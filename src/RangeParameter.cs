/// <summary>
/// Carries a numeric setting with its bounds: a type string, current and default doubles, minimum
/// and maximum, minimum and maximum alarm values, a step size, a decimal-place count, tooltip,
/// display name, unit, and visible and enabled flags. Its members match MonitoredParameter name for
/// name, but the two are separate types, so neither can be assigned where the other is expected.
/// Setters store whatever they receive, so limits, alarm values and step are not checked against
/// one another or against currentvalue.
/// </summary>
internal sealed class RangeParameter
{
    private string parameterType;
    private double currentValue;
    private double defaultValue;
    private double maxValue;
    private double minValue;
    private double maxAlarmValue;
    private double minAlarmValue;
    /// <summary>
    /// stepValue defaults to 0 like the other doubles, and the setter accepts a zero or negative
    /// step unchanged.
    /// </summary>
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
    /// Uses the verbatim @ because decimal is a reserved word; the public name is decimal, while
    /// the stored type is int.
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
    /// <summary>
    /// The flags start false, so a new instance is neither visible nor enabled until a caller sets
    /// them.
    /// </summary>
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

/// <summary>
/// Plain data holder for one numeric parameter: its current and default values, limits, alarm
/// limits, step, decimal places, tooltip, display name, unit, and visible and enabled flags. Every
/// property only reads or writes its backing field. Nothing here keeps the current value inside the
/// limits or the minimum below the maximum. A new instance starts with zeros, null strings and both
/// flags false, so it is hidden and disabled until those flags are set.
/// </summary>
internal sealed class ParameterDescriptor6
{
    private string typeName;
    private double currentValue;
    private double defaultValue;
    private double maxValue;
    private double minValue;
    /// <summary>
    /// The alarm limits are kept in fields separate from the hard limits, and no code here relates
    /// the two pairs.
    /// </summary>
    private double maxAlarmValue;
    private double minAlarmValue;
    private double stepValue;

    private int decimals;

    private string tooltipText;

    private string displayName;

    private string unitText;

    private bool isVisible;
    private bool isEnabled;

    public string type
    {
        get
        {
            return this.typeName;
        }
        set
        {
            this.typeName = value;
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
    /// The @ prefix is needed because decimal is a C# keyword; the property exposes the int
    /// decimals field.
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
            return this.displayName;
        }
        set
        {
            this.displayName = value;
        }
    }

    public string unit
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

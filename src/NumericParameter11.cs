/// <summary>
/// A numeric parameter with its range, alarm limits, step and display settings.
/// </summary>
internal sealed class NumericParameter11
{
    /// <summary>
    /// Backing field of type.
    /// </summary>
    private string _type;

    /// <summary>
    /// Backing field of currentvalue.
    /// </summary>
    private double _currentValue;

    /// <summary>
    /// Backing field of defaultvalue.
    /// </summary>
    private double _defaultValue;

    /// <summary>
    /// Backing field of maxvalue.
    /// </summary>
    private double _maxValue;

    /// <summary>
    /// Backing field of minvalue.
    /// </summary>
    private double _minValue;

    /// <summary>
    /// Backing field of maxalarmvalue.
    /// </summary>
    private double _maxAlarmValue;

    /// <summary>
    /// Backing field of minalarmvalue.
    /// </summary>
    private double _minAlarmValue;

    /// <summary>
    /// Backing field of stepvalue.
    /// </summary>
    private double _stepValue;

    /// <summary>
    /// Backing field of decimal.
    /// </summary>
    private int _decimals;

    /// <summary>
    /// Backing field of tooltip.
    /// </summary>
    private string _tooltip;

    /// <summary>
    /// Backing field of showname.
    /// </summary>
    private string _showName;

    /// <summary>
    /// Backing field of unit.
    /// </summary>
    private string _unit;

    /// <summary>
    /// Backing field of visible.
    /// </summary>
    private bool _visible;

    /// <summary>
    /// Backing field of enable.
    /// </summary>
    private bool _enable;

    /// <summary>
    /// Gets or sets the value of type
    /// </summary>
    public string type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

    /// <summary>
    /// Gets or sets the value of currentvalue
    /// </summary>
    public double currentvalue
    {
        get
        {
            return _currentValue;
        }
        set
        {
            // The value is stored as given. Nothing in this class clamps it to minvalue..maxvalue
            // or compares it with the alarm limits, so any range rule is left to callers.
            _currentValue = value;
        }
    }

    /// <summary>
    /// Gets or sets the value of defaultvalue
    /// </summary>
    public double defaultvalue
    {
        get
        {
            return _defaultValue;
        }
        set
        {
            _defaultValue = value;
        }
    }

    /// <summary>
    /// Gets or sets the value of maxvalue
    /// </summary>
    public double maxvalue
    {
        get
        {
            return _maxValue;
        }
        set
        {
            // No check keeps maxvalue above minvalue. The two bounds can be set in either order
            // and may cross.
            _maxValue = value;
        }
    }

    /// <summary>
    /// Gets or sets the value of minvalue
    /// </summary>
    public double minvalue
    {
        get
        {
            return _minValue;
        }
        set
        {
            _minValue = value;
        }
    }

    /// <summary>
    /// Gets or sets the value of maxalarmvalue
    /// </summary>
    public double maxalarmvalue
    {
        get
        {
            return _maxAlarmValue;
        }
        set
        {
            // The alarm limits are held apart from minvalue and maxvalue, and no rule in this
            // class ties one pair to the other.
            _maxAlarmValue = value;
        }
    }

    /// <summary>
    /// Gets or sets the value of minalarmvalue
    /// </summary>
    public double minalarmvalue
    {
        get
        {
            return _minAlarmValue;
        }
        set
        {
            _minAlarmValue = value;
        }
    }

    /// <summary>
    /// Gets or sets the value of stepvalue
    /// </summary>
    public double stepvalue
    {
        get
        {
            return _stepValue;
        }
        set
        {
            // The step is stored as given. A zero or negative step is not rejected here.
            _stepValue = value;
        }
    }

    /// <summary>
    /// Gets or sets the value of decimal
    /// </summary>
    public int @decimal
    {
        // The property is spelled @decimal because decimal is a C# keyword, and the bare name
        // would not compile.
        get
        {
            return _decimals;
        }
        set
        {
            _decimals = value;
        }
    }

    /// <summary>
    /// Gets or sets the value of tooltip
    /// </summary>
    public string tooltip
    {
        get
        {
            return _tooltip;
        }
        set
        {
            _tooltip = value;
        }
    }

    /// <summary>
    /// Gets or sets the value of showname
    /// </summary>
    public string showname
    {
        get
        {
            return _showName;
        }
        set
        {
            _showName = value;
        }
    }

    /// <summary>
    /// Gets or sets the value of unit
    /// </summary>
    public string unit
    {
        get
        {
            return _unit;
        }
        set
        {
            _unit = value;
        }
    }

    /// <summary>
    /// Gets or sets the value of visible
    /// </summary>
    public bool visible
    {
        get
        {
            return _visible;
        }
        set
        {
            _visible = value;
        }
    }

    /// <summary>
    /// Gets or sets the value of enable
    /// </summary>
    public bool enable
    {
        get
        {
            return _enable;
        }
        set
        {
            // visible and enable are independent flags. Neither setter touches the other.
            _enable = value;
        }
    }
}

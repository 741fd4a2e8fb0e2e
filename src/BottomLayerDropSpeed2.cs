/// <summary>
/// Holds one adjustable numeric setting: its current and default value, hard limits, alarm limits,
/// step size, decimal places, and its display name, tooltip, unit, visibility and enabled state.
/// Each property only reads or writes its backing field, with no checks. Nothing here keeps the
/// current value between the minimum and maximum, or keeps the alarm limits inside the hard limits.
/// Fields that are never set stay at zero, null or false.
/// </summary>
sealed class BottomLayerDropSpeed2
{
    private string _type;

    private double _currentvalue;

    private double _defaultvalue;

    private double _maxvalue;

    private double _minvalue;

    /// <summary>
    /// The alarm thresholds are stored apart from the hard limits in _maxvalue and _minvalue, and
    /// no relation between the two pairs is enforced.
    /// </summary>
    private double _maxalarmvalue;

    private double _minalarmvalue;

    private double _stepvalue;

    /// <summary>
    /// Number of decimal places, kept as an int while the values themselves are doubles.
    /// </summary>
    private int _decimal;

    private string _tooltip;

    private string _showname;

    private string _unit;

    private bool _visible;

    private bool _enable;

    public string ValueType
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

    public double currentvalue
    {
        get
        {
            return _currentvalue;
        }
        set
        {
            _currentvalue = value;
        }
    }

    public double defaultvalue
    {
        get
        {
            return _defaultvalue;
        }
        set
        {
            _defaultvalue = value;
        }
    }

    public double maxvalue
    {
        get
        {
            return _maxvalue;
        }
        set
        {
            _maxvalue = value;
        }
    }

    public double minvalue
    {
        get
        {
            return _minvalue;
        }
        set
        {
            _minvalue = value;
        }
    }

    public double maxalarmvalue
    {
        get
        {
            return _maxalarmvalue;
        }
        set
        {
            _maxalarmvalue = value;
        }
    }

    public double minalarmvalue
    {
        get
        {
            return _minalarmvalue;
        }
        set
        {
            _minalarmvalue = value;
        }
    }

    public double stepvalue
    {
        get
        {
            return _stepvalue;
        }
        set
        {
            _stepvalue = value;
        }
    }

    /// <summary>
    /// The @ prefix lets the keyword decimal serve as the property name; the member's name is still
    /// decimal, for example to reflection or serialization.
    /// </summary>
    public int @decimal
    {
        get
        {
            return _decimal;
        }
        set
        {
            _decimal = value;
        }
    }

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

    public string showname
    {
        get
        {
            return _showname;
        }
        set
        {
            _showname = value;
        }
    }

    public string Unit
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

    public bool enable
    {
        get
        {
            return _enable;
        }
        set
        {
            _enable = value;
        }
    }
}

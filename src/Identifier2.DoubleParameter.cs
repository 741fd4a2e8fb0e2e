/// <summary>
/// Plain holder for a floating-point setting with its limits, alarm limits, step, display text and
/// state. Setters store values as given; nothing here clamps currentvalue to minvalue or maxvalue.
/// </summary>
internal sealed class DoubleParameter
{
    string _type;
    double _currentvalue;
    double _defaultvalue;
    double _maxvalue;
    double _minvalue;
    double _maxalarmvalue;
    double _minalarmvalue;
    double _stepvalue;
    int _decimal;
    string _tooltip;
    string _showname;
    string _unit;
    bool _visible;
    bool _enable;
    /// <summary>
    /// Kind reads and writes the _type field.
    /// </summary>
    public string Kind
    {
        get
        {
            return _type;
        }

        set
        {
            this._type = value;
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
            this._currentvalue = value;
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
            this._defaultvalue = value;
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
            this._maxvalue = value;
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
            this._minvalue = value;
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
            this._maxalarmvalue = value;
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
            this._minalarmvalue = value;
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
            this._stepvalue = value;
        }
    }

    /// <summary>
    /// The @ prefix lets the C# keyword decimal be used as the property name. It holds an int.
    /// </summary>
    public int @decimal
    {
        get
        {
            return _decimal;
        }

        set
        {
            this._decimal = value;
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
            this._tooltip = value;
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
            this._showname = value;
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
            this._unit = value;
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
            this._visible = value;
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
            this._enable = value;
        }
    }
}

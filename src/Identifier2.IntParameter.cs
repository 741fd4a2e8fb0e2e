/// <summary>
/// Integer counterpart of DoubleParameter with the same members except decimal. Values are stored
/// unchecked, so minvalue may exceed maxvalue and currentvalue may fall outside them.
/// </summary>
internal sealed class IntParameter
{
    string _type;
    int _currentvalue;
    int _defaultvalue;
    int _maxvalue;
    int _minvalue;
    int _maxalarmvalue;
    int _minalarmvalue;
    int _stepvalue;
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

    public int currentvalue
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

    public int defaultvalue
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

    public int maxvalue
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

    public int minvalue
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

    public int maxalarmvalue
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

    public int minalarmvalue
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

    public int stepvalue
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

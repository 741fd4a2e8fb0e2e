/// <summary>
/// Plain mutable holder for an integer setting with a display range, alarm limits, a step, a unit
/// label, tooltip, display name, and visible and enable flags. Every value is stored as given
/// through lowercase get/set properties, with no range checks, clamping or change notification, so
/// any ordering among the limits is left to the code that fills it.
/// </summary>
internal sealed class NumericSettingDescriptor {
    private string _type;
    private int _currentValue;
    private int _defaultValue;
    /// <summary>
    /// Nothing here checks that minvalue &lt;= currentvalue &lt;= maxvalue, or that the alarm
    /// limits lie inside that range; for example min 10 and max 5 are both stored.
    /// </summary>
    private int _maxValue;
    private int _minValue;
    private int _maxAlarmValue;
    private int _minAlarmValue;
    /// <summary>
    /// A step of zero or a negative step is stored unchanged.
    /// </summary>
    private int _stepValue;
    private string _tooltip;
    private string _showName;
    /// <summary>
    /// The unit is display text only; the int values are not converted by it.
    /// </summary>
    private string _unit;
    /// <summary>
    /// Both flags start false, so a new descriptor is hidden and disabled until set.
    /// </summary>
    private bool _visible;
    private bool _enable;
    public string type {
        get {
            return _type;
        }
        set {
            _type = value;
        }
    }
    public int currentvalue {
        get {
            return _currentValue;
        }
        set {
            _currentValue = value;
        }
    }
    public int defaultvalue {
        get {
            return _defaultValue;
        }
        set {
            _defaultValue = value;
        }
    }
    public int maxvalue {
        get {
            return _maxValue;
        }
        set {
            _maxValue = value;
        }
    }
    public int minvalue {
        get {
            return _minValue;
        }
        set {
            _minValue = value;
        }
    }
    public int maxalarmvalue {
        get {
            return _maxAlarmValue;
        }
        set {
            _maxAlarmValue = value;
        }
    }
    public int minalarmvalue {
        get {
            return _minAlarmValue;
        }
        set {
            _minAlarmValue = value;
        }
    }
    public int stepvalue {
        get {
            return _stepValue;
        }
        set {
            _stepValue = value;
        }
    }
    public string tooltip {
        get {
            return _tooltip;
        }
        set {
            _tooltip = value;
        }
    }
    public string showname {
        get {
            return _showName;
        }
        set {
            _showName = value;
        }
    }
    public string unit {
        get {
            return _unit;
        }
        set {
            _unit = value;
        }
    }
    public bool visible {
        get {
            return _visible;
        }
        set {
            _visible = value;
        }
    }
    public bool enable {
        get {
            return _enable;
        }
        set {
            _enable = value;
        }
    }
}

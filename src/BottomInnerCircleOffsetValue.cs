/*
 * Holds one adjustable numeric setting with its limits and display metadata: current, default,
 * minimum and maximum values, alarm bounds, step, decimal count, tooltip, display name, unit,
 * visibility and enabled flag. Every property is a plain pass-through to a private field, with no
 * validation, clamping or change notification. Keeping currentvalue between minvalue and maxvalue,
 * or the alarm bounds inside that range, is left to whoever fills the object.
 */
#pragma warning disable

internal sealed class BottomInnerCircleOffsetValue {
    /// <summary>
    /// Backs the Type property and is only stored and returned here.
    /// </summary>
    private string fileType;

    private double currentValue;
    private double defaultValue;
    private double maxValue;
    private double minValue;
    /// <summary>
    /// The alarm bounds are stored apart from minValue and maxValue, and nothing here checks that
    /// they lie between them.
    /// </summary>
    private double maxAlarmVal;
    private double minAlarmVal;
    private double stepVal;
    private int decimal_;

    private string _tooltip;
    private string showName;
    private string _unit;
    /// <summary>
    /// Both flags start false until a setter runs, just as every field here starts at its type's
    /// default.
    /// </summary>
    private bool _visible;
    private bool _enable;
    public string Type {
        get {
            return fileType;
        }
        set {
            fileType = value;
        }
    }
    public double currentvalue {
        get {
            return currentValue;
        }
        set {
            currentValue = value;
        }
    }
    public double defaultvalue {
        get {
            return defaultValue;
        }
        set {
            defaultValue = value;
        }
    }
    public double maxvalue {
        get {
            return maxValue;
        }
        set {
            maxValue = value;
        }
    }
    public double minvalue {
        get {
            return minValue;
        }
        set {
            minValue = value;
        }
    }
    public double maxalarmvalue {
        get {
            return maxAlarmVal;
        }
        set {
            maxAlarmVal = value;
        }
    }
    public double minalarmvalue {
        get {
            return minAlarmVal;
        }
        set {
            minAlarmVal = value;
        }
    }
    public double stepvalue {
        get {
            return stepVal;
        }
        set {
            stepVal = value;
        }
    }
    public int @decimal {
        get {
            return decimal_;
        }
        set {
            decimal_ = value;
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
            return showName;
        }
        set {
            showName = value;
        }
    }
    public string Unit {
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

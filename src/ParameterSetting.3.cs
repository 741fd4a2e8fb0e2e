/// <summary>
/// Describes one slider parameter; none of the ranges is validated, so min &lt;= max is up to the
/// caller.
/// </summary>
internal sealed class ParameterSetting {
    private string kind; //identifier of the type of the slider (e.g. in the gui)
    private double currentValue; //The actual value of the property
    private double defaultValue; //default value
    private double maxValue; //maximum  value of the slider
    private double minValue; //min value of the slider
    private double maxAlarmValue; //Max alarm value
    private double minAlarmValue; //Same as above for min value
    private double stepValue; //controls the difference in values between two steps
    /// <summary>
    /// Number of decimal places shown; stepvalue sets the increment between positions.
    /// </summary>
    private int decimals; //determines the amount of decimal places
    private string tooltipText;
    private string showName;
    private string unitText;
    private bool isVisible;
    private bool isEnabled;


    public string Kind {
        get { return kind; }
        set { kind = value; }
    }

    public double currentvalue {
        get { return currentValue; }
        set { currentValue = value; }
    }

    public double defaultvalue {
        get { return defaultValue; }
        set { defaultValue = value; }
    }

    public double maxvalue {
        get { return maxValue; }
        set { maxValue = value; }
    }

    public double minvalue {
        get { return minValue; }
        set { minValue = value; }
    }

    public double maxalarmvalue {
        get { return maxAlarmValue; }
        set { maxAlarmValue = value; }
    }

    public double minalarmvalue {
        get { return minAlarmValue; }
        set { minAlarmValue = value; }
    }

    public double stepvalue {
        get { return stepValue; }
        set { stepValue = value; }
    }

    public int @decimal {
        get { return decimals; }
        set { decimals = value; }
    }

    public string tooltip {
        get { return tooltipText; }
        set { tooltipText = value; }
    }

    public string showname {
        get { return showName; }
        set { showName = value; }
    }

    public string Unit {
        get { return unitText; }
        set { unitText = value; }
    }

    public bool visible {
        get { return isVisible; }
        set { isVisible = value; }
    }

    public bool enable {
        get { return isEnabled; }
        set { isEnabled = value; }
    }
}

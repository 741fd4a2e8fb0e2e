/// <summary>
/// Holds one numeric parameter's settings as a plain property bag: its value, default, hard limits,
/// alarm limits, step, decimal places, display text and visibility and enabled flags. Each property
/// reads and writes its own backing field with no checks, so nothing ties the values to each other.
/// </summary>
internal sealed class ParameterDescriptor
{
    private string typeName;
    /// <summary>
    /// Not clamped to the min and max limits or the alarm limits; any double is stored as given.
    /// </summary>
    private double currentValue;
    private double defaultValue;
    private double maxValue;
    private double minValue;
    private double maxAlarmValue;
    private double minAlarmValue;
    private double stepValue;
    /// <summary>
    /// No range check, so a negative count is stored as given.
    /// </summary>
    private int decimalPlaces;
    private string toolTip;
    private string showName;
    private string unitText;
    /// <summary>
    /// Both flags start false, so a new descriptor is hidden and disabled until these setters run.
    /// </summary>
    private bool isVisible;
    private bool isEnabled;

    public string TypeName
    {
        get { return typeName; }
        set { typeName = value; }
    }

    public double currentvalue
    {
        get { return currentValue; }
        set { currentValue = value; }
    }

    public double defaultvalue
    {
        get { return defaultValue; }
        set { defaultValue = value; }
    }

    public double maxvalue
    {
        get { return maxValue; }
        set { maxValue = value; }
    }

    public double minvalue
    {
        get { return minValue; }
        set { minValue = value; }
    }

    public double maxalarmvalue
    {
        get { return maxAlarmValue; }
        set { maxAlarmValue = value; }
    }

    public double minalarmvalue
    {
        get { return minAlarmValue; }
        set { minAlarmValue = value; }
    }

    public double stepvalue
    {
        get { return stepValue; }
        set { stepValue = value; }
    }

    public int @decimal
    {
        get { return decimalPlaces; }
        set { decimalPlaces = value; }
    }

    public string tooltip
    {
        get { return toolTip; }
        set { toolTip = value; }
    }

    public string showname
    {
        get { return showName; }
        set { showName = value; }
    }

    public string Unit
    {
        get { return unitText; }
        set { unitText = value; }
    }

    public bool visible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    public bool enable
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }
}

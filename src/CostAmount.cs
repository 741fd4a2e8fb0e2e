/// <summary>
/// Settings record for one numeric value. Each lower-case public property reads and writes its own
/// private field with no checks. So nothing here keeps currentvalue between minvalue and maxvalue,
/// orders the alarm limits against those bounds, or ties stepvalue or the decimal count to the
/// stored value. Without assignment, numbers stay zero, booleans false and strings null.
/// </summary>
internal sealed class CostAmount
{
    private string typeText;
    private double currentValue;
    private double defaultValue;
    private double maxValue;
    private double minValue;
    private double maxAlarmValue;
    private double minAlarmValue;
    private double stepValue;
    private int decimals;
    private string tooltipText;
    private string displayName;
    private string unitText;
    private bool isVisible;
    private bool isEnabled;
    public string type { get { return typeText; } set { typeText = value; } }
    public double currentvalue { get { return currentValue; } set { currentValue = value; } }
    public double defaultvalue { get { return defaultValue; } set { defaultValue = value; } }
    public double maxvalue { get { return maxValue; } set { maxValue = value; } }
    public double minvalue { get { return minValue; } set { minValue = value; } }
    public double maxalarmvalue { get { return maxAlarmValue; } set { maxAlarmValue = value; } }
    public double minalarmvalue { get { return minAlarmValue; } set { minAlarmValue = value; } }
    public double stepvalue { get { return stepValue; } set { stepValue = value; } }
    /// <summary>
    /// The @ prefix lets the C# keyword decimal serve as the property name; the value is an int
    /// count, not the decimal type.
    /// </summary>
    public int @decimal { get { return decimals; } set { decimals = value; } }
    public string tooltip { get { return tooltipText; } set { tooltipText = value; } }
    public string showname { get { return displayName; } set { displayName = value; } }
    public string unit { get { return unitText; } set { unitText = value; } } 
    public bool visible { get { return isVisible; } set { isVisible = value; } }
    public bool enable { get { return isEnabled; } set { isEnabled = value; } }
}

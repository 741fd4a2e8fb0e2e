/// <summary>
/// Holds the settings of one numeric parameter: type name, current and default values, min and max
/// bounds, min and max alarm thresholds, step, decimal count, tooltip, display name, unit, and
/// visible and enabled flags. Each property only reads or writes its backing field, with no checks,
/// so nothing keeps the current value inside its bounds or the alarm thresholds in order. The @
/// prefix is needed because decimal is a C# keyword.
/// </summary>
sealed class NumericParameterInfo2
{
    System.String parameterType;
    double currentValue;
    double defaultValue;
    double maxValue;
    double minValue;
    double maxAlarmValue;
    double minAlarmValue;
    double stepValue;
    int decimals;
    System.String tooltipText, showName, unitText;
    bool isVisible, isEnabled;
    public System.String ParameterType { get { return parameterType; } set { parameterType = value; } }
    public double currentvalue { get { return currentValue; } set { currentValue = value; } }
    public double defaultvalue { get { return defaultValue; } set { defaultValue = value; } }
    public double maxvalue { get { return maxValue; } set { maxValue = value; } }
    public double minvalue { get { return minValue; } set { minValue = value; } }
    public double maxalarmvalue { get { return maxAlarmValue; } set { maxAlarmValue = value; } }
    public double minalarmvalue { get { return minAlarmValue; } set { minAlarmValue = value; } }
    public double stepvalue { get { return stepValue; } set { stepValue = value; } }
    public int @decimal { get { return decimals; } set { decimals = value; } }
    public System.String tooltip { get { return tooltipText; } set { tooltipText = value; } }
    public System.String showname { get { return showName; } set { showName = value; } }
    public System.String Unit { get { return unitText; } set { unitText = value; } }
    public bool visible { get { return isVisible; } set { isVisible = value; } }
    public bool enable { get { return isEnabled; } set { isEnabled = value; } }
}

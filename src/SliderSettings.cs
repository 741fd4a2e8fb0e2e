/// <summary>
/// Data Class for Items in Setting / Config Control
/// </summary>
internal sealed class SliderSettings
{
    #region Field
    private string settingType;
    /// <summary>
    /// Value, default, hard limits, alarm thresholds and step are independent doubles. Nothing here
    /// checks that minvalue ≤ currentvalue ≤ maxvalue, or that the alarm values lie within the
    /// limits.
    /// </summary>
    private double current, initial, upperLimit, lowerLimit, upperAlarm, lowerAlarm, step;
    /// <summary>
    /// The number of decimal places, set separately from step.
    /// </summary>
    private int decimals;
    private string toolTipText, displayName, unitText;
    private bool isVisible, isEnabled;
    #endregion

    /// <summary>
    /// The lowercase names follow CheckSettings and TextSettings; each property reads or writes its
    /// field directly.
    /// </summary>
    public string type { get { return settingType; } set { settingType = value; } }
    public double currentvalue { get { return current; } set { current = value; } }
    public double defaultvalue { get { return initial; } set { initial = value; } }
    public double maxvalue { get { return upperLimit; } set { upperLimit = value; } }
    public double minvalue { get { return lowerLimit; } set { lowerLimit = value; } }
    public double maxalarmvalue { get { return upperAlarm; } set { upperAlarm = value; } }
    public double minalarmvalue { get { return lowerAlarm; } set { lowerAlarm = value; } }
    public double stepvalue { get { return step; } set { step = value; } }
    /// <summary>
    /// The @ prefix lets the C# keyword decimal serve as the property name.
    /// </summary>
    public int @decimal { get { return decimals; } set { decimals = value; } }
    public string tooltip { get { return toolTipText; } set { toolTipText = value; } }
    public string showname { get { return displayName; } set { displayName = value; } }
    public string unit { get { return unitText; } set { unitText = value; } }
    public bool visible { get { return isVisible; } set { isVisible = value; } }
    public bool enable { get { return isEnabled; } set { isEnabled = value; } }
}

/// <summary>
/// Plain holder for one numeric setting and its display data: current and default values, limits,
/// alarm limits, a step, a decimal count, a tooltip, a name, a unit, and visible and enabled flags.
/// Getters and setters pass straight through to the fields, with no validation or change
/// notification.
/// </summary>
internal sealed class SettingDescriptor2 {
    private string valueType;
    private double currentValue;
    private double defaultValue;
    private double maxValue;
    private double minValue;
    private double maxAlarmValue;
    private double minAlarmValue;
    private double stepValue;
    private int decimalPlaces;
    private string toolTip;
    private string showName;
    private string unitName;
    private bool isVisible;
    private bool isEnabled;

    /// <summary>
    /// The public names mostly repeat their field names in lowercase. The exceptions, whose field
    /// names differ, are decimal (an int count of decimal places), Unit, visible and enable.
    /// </summary>
    public string ValueType { get => valueType; set => valueType = value; }
    public double currentvalue { get => currentValue; set => currentValue = value; }
    public double defaultvalue { get => defaultValue; set => defaultValue = value; }
    public double maxvalue { get => maxValue; set => maxValue = value; }
    public double minvalue { get => minValue; set => minValue = value; }
    public double maxalarmvalue { get => maxAlarmValue; set => maxAlarmValue = value; }
    public double minalarmvalue { get => minAlarmValue; set => minAlarmValue = value; }
    public double stepvalue { get => stepValue; set => stepValue = value; }
    public int @decimal { get => decimalPlaces; set => decimalPlaces = value; }
    public string tooltip { get => toolTip; set => toolTip = value; }
    public string showname { get => showName; set => showName = value; }
    public string Unit { get => unitName; set => unitName = value; }
    public bool visible { get => isVisible; set => isVisible = value; }
    public bool enable { get => isEnabled; set => isEnabled = value; }
}

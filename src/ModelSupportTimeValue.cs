/// <summary>
/// Settings record. Each property reads and writes its field directly with no checks, so min, max,
/// alarm limits and step are not kept in order here.
/// </summary>
internal sealed class ModelSupportTimeValue
{
    string type;
    double currentValue;
    double defaultValue;
    double maxValue;
    double minValue;
    double maxAlarmValue;
    double minAlarmValue;
    double stepValue;
    int decimals;
    string toolTipText;
    string showName;
    string unit;
    bool isVisible;
    bool isEnabled;
    public string Type { get => type; set => type = value; }
    public double currentvalue { get => currentValue; set => currentValue = value; }
    public double defaultvalue { get => defaultValue; set => defaultValue = value; }
    public double maxvalue { get => maxValue; set => maxValue = value; }
    public double minvalue { get => minValue; set => minValue = value; }
    public double maxalarmvalue { get => maxAlarmValue; set => maxAlarmValue = value; }
    public double minalarmvalue { get => minAlarmValue; set => minAlarmValue = value; }
    public double stepvalue { get => stepValue; set => stepValue = value; }
    /// <summary>
    /// The @ lets the keyword decimal serve as the property name.
    /// </summary>
    public int @decimal { get => decimals; set => decimals = value; }
    public string tooltip { get => toolTipText; set => toolTipText = value; }
    public string showname { get => showName; set => showName = value; }
    public string Unit { get => unit; set => unit = value; }
    public bool visible { get => isVisible; set => isVisible = value; }
    public bool enable { get => isEnabled; set => isEnabled = value; }
}

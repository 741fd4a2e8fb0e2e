/// <summary>
/// Stores one numeric setting with its current and default values, minimum and maximum, alarm
/// minimum and maximum, step size, decimal count, and display fields: tooltip, name, unit, and
/// visible and enabled flags. Each property reads or writes its backing field unchanged, so no
/// limit, step or decimal count is enforced here.
/// </summary>
internal sealed class SmallPillarLowerContactDepthSettings {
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

    public string ValueType { get => valueType; set => valueType = value; }
    public double currentvalue { get => currentValue; set => currentValue = value; }
    public double defaultvalue { get => defaultValue; set => defaultValue = value; }
    public double maxvalue { get => maxValue; set => maxValue = value; }
    public double minvalue { get => minValue; set => minValue = value; }
    /// <summary>
    /// The alarm limits are kept apart from maxvalue and minvalue, and nothing here orders or
    /// relates the two pairs.
    /// </summary>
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

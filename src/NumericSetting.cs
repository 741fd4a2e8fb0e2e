/*
 * Holds one numeric setting's value, its default, range, alarm thresholds, step, number of
 * decimals, display strings and visibility and enabled flags. Every property is a plain get/set
 * over its backing field: nothing clamps the current value into the range, checks that the minimum
 * is below the maximum, or rounds to the step or decimals. Numbers start at 0, flags at false, and
 * the strings are null until assigned.
 */
#nullable enable

// ========================================================================================
internal sealed class NumericSetting
{
    // ========================================================================================
    private string _type;
    public string SettingType { get => _type; set => _type = value; }

    private double _currentvalue = 0;
    public double currentvalue { get => _currentvalue; set => _currentvalue = value; }

    private double _defaultvalue = 0;
    public double defaultvalue { get => _defaultvalue; set => _defaultvalue = value; }

    private double _maxvalue = 0;
    public double maxvalue { get => _maxvalue; set => _maxvalue = value; }

    private double _minvalue = 0;
    public double minvalue { get => _minvalue; set => _minvalue = value; }

    private double _maxalarmvalue = 0;
    public double maxalarmvalue { get => _maxalarmvalue; set => _maxalarmvalue = value; }

    private double _minalarmvalue = 0;
    public double minalarmvalue { get => _minalarmvalue; set => _minalarmvalue = value; }

    private double _stepvalue = 0;
    public double stepvalue { get => _stepvalue; set => _stepvalue = value; }

    /// <summary>
    /// Spelled with @ because decimal is a C# keyword; no rounding uses it here.
    /// </summary>
    private int _decimal;
    public int @decimal { get => _decimal; set => _decimal = value; }

    private string _tooltip;
    public string tooltip { get => _tooltip; set => _tooltip = value; }

    private string _showname;
    public string showname { get => _showname; set => _showname = value; }

    private string _unit;
    public string Unit { get => _unit; set => _unit = value; }

    private bool _visible;
    public bool visible { get => _visible; set => _visible = value; }

    private bool _enable;
    public bool enable { get => _enable; set => _enable = value; }

    // ========================================================================================
}

/*
 * Holds the description of one adjustable numeric setting: its current and default values, hard
 * and alarm bounds, step size, decimal count, display text, and visibility and enabled flags. Each
 * property only reads or writes its backing field, with no clamping or checks. Any ordering among
 * the min, alarm and max values is left to callers.
 */
using System;

internal sealed class SettingItem2
{
    private string _type;
    private double _currentValue;
    private double _defaultValue;
    private double _maxValue;
    private double _minValue;
    private double _maxAlarmValue;
    private double _minAlarmValue;
    private double _stepValue;
    private int _decimals;
    private string _tooltip;
    private string _showName;
    private string _unit;
    private bool _visible;
    private bool _enable;

    public string Type { get => _type;  set => _type = value; }
    public double currentvalue { get => _currentValue; set => _currentValue = value; }
    public double defaultvalue { get => _defaultValue; set => _defaultValue = value; }
    public double maxvalue { get => _maxValue; set => _maxValue = value; }
    public double minvalue { get => _minValue; set => _minValue = value; }
    public double maxalarmvalue { get => _maxAlarmValue; set => _maxAlarmValue = value; }
    public double minalarmvalue { get => _minAlarmValue; set => _minAlarmValue = value; }
    public double stepvalue { get => _stepValue; set => _stepValue = value; }
    /// <summary>
    /// The @ prefix lets the keyword decimal serve as the property name; it exposes the decimal
    /// count stored in _decimals.
    /// </summary>
    public int @decimal { get => _decimals; set => _decimals = value; }
    public string tooltip { get => _tooltip; set => _tooltip = value; }
    public string showname { get => _showName; set => _showName = value; }
    public string Unit { get => _unit; set => _unit = value; }
    public bool visible { get => _visible; set => _visible = value; }
    public bool enable { get => _enable; set => _enable = value; }
}

/*
 * Holds one ranged value's settings as plain get and set properties backed by private fields.
 * These cover a type string, double current, default, limit, alarm-limit and step values, an int
 * decimal-place count, tooltip, display name, unit, and visibility and enabled flags. Nothing here
 * orders min and max or clamps the current value to them. Members never assigned keep 0, false or
 * null.
 */
#nullable disable
internal sealed class RangedValueSettings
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

  public string Type
  {
    get => this._type;
    set => this._type = value;
  }

  public double currentvalue
  {
    get => this._currentValue;
    set => this._currentValue = value;
  }

  public double defaultvalue
  {
    get => this._defaultValue;
    set => this._defaultValue = value;
  }

  /// <summary>
  /// Stored as given, with no check against minvalue or the alarm limits.
  /// </summary>
  public double maxvalue
  {
    get => this._maxValue;
    set => this._maxValue = value;
  }

  public double minvalue
  {
    get => this._minValue;
    set => this._minValue = value;
  }

  public double maxalarmvalue
  {
    get => this._maxAlarmValue;
    set => this._maxAlarmValue = value;
  }

  public double minalarmvalue
  {
    get => this._minAlarmValue;
    set => this._minAlarmValue = value;
  }

  public double stepvalue
  {
    get => this._stepValue;
    set => this._stepValue = value;
  }

  /// <summary>
  /// Verbatim identifier for the keyword decimal, holding an int count of places.
  /// </summary>
  public int @decimal
  {
    get => this._decimals;
    set => this._decimals = value;
  }

  public string tooltip
  {
    get => this._tooltip;
    set => this._tooltip = value;
  }

  public string showname
  {
    get => this._showName;
    set => this._showName = value;
  }

  public string Unit
  {
    get => this._unit;
    set => this._unit = value;
  }

  public bool visible
  {
    get => this._visible;
    set => this._visible = value;
  }

  public bool enable
  {
    get => this._enable;
    set => this._enable = value;
  }
}

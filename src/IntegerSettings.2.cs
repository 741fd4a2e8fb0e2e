/*
 * Holds one integer setting as plain get and set properties over private fields. These cover a
 * type string, int current, default, limit, alarm-limit and step values, display texts, and
 * visibility and enabled flags. It has no decimal-place member, and no setter validates anything,
 * so a current value outside min and max is stored as given. Unset members read 0, false or null.
 */
#nullable disable
internal sealed class IntegerSettings
{
  private string _type;
  private int _currentValue;
  private int _defaultValue;
  private int _maxValue;
  private int _minValue;
  private int _maxAlarmValue;
  private int _minAlarmValue;
  private int _stepValue;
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

  public int currentvalue
  {
    get => this._currentValue;
    set => this._currentValue = value;
  }

  public int defaultvalue
  {
    get => this._defaultValue;
    set => this._defaultValue = value;
  }

  public int maxvalue
  {
    get => this._maxValue;
    set => this._maxValue = value;
  }

  public int minvalue
  {
    get => this._minValue;
    set => this._minValue = value;
  }

  public int maxalarmvalue
  {
    get => this._maxAlarmValue;
    set => this._maxAlarmValue = value;
  }

  public int minalarmvalue
  {
    get => this._minAlarmValue;
    set => this._minAlarmValue = value;
  }

  /// <summary>
  /// Because the step is an int, no fractional increment can be stored here.
  /// </summary>
  public int stepvalue
  {
    get => this._stepValue;
    set => this._stepValue = value;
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

#pragma warning disable IDE1006

/// <summary>
/// Holds one setting's value, its limits and how it is shown. Setters store values as given, with
/// no clamping and no check that minvalue &lt;= currentvalue &lt;= maxvalue, so callers must keep
/// the value in range.
/// </summary>
internal sealed class ParameterSetting
{
    private string _controlType;
    private double _currentValue;
    private double _defaultValue;
    private double _maxValue;
    private double _minValue;
    /// <summary>
    /// Alarm limits are stored apart from minvalue/maxvalue, and nothing here keeps them in order
    /// relative to each other.
    /// </summary>
    private double _maxAlarmValue;
    private double _minAlarmValue;
    private double _stepValue;
    private int _decimals;
    private string _tooltip;
    private string _showName;
    /// <summary>
    /// String fields start as null until set.
    /// </summary>
    private string _unit;
    /// <summary>
    /// Both flags default to false, so a new instance is hidden and disabled until they are set.
    /// </summary>
    private bool _visible;
    private bool _enabled;

    /// <summary>
    /// Тип параметра (string)
    /// </summary>
    public string ControlType
    {
        get { return this._controlType; }
        set { _controlType = value; }
    }

    /// <summary>
    /// Текущее значение параметра (double)
    /// </summary>
    public double currentvalue
    {
        get { return this._currentValue; }
        set { _currentValue = value; }
    }

    /// <summary>
    /// Исходное значение параметра (double)
    /// </summary>
    public double defaultvalue
    {
        get { return this._defaultValue; }
        set { _defaultValue = value; }
    }

    /// <summary>
    /// Максимальное значение параметра (double)
    /// </summary>
    public double maxvalue
    {
        get { return this._maxValue; }
        set { _maxValue = value; }
    }

    /// <summary>
    /// Минимальное значение параметра (double)
    /// </summary>
    public double minvalue
    {
        get { return this._minValue; }
        set { _minValue = value; }
    }

    /// <summary>
    /// Аварийно верхний предел параметра (double)
    /// </summary>
    public double maxalarmvalue
    {
        get { return this._maxAlarmValue; }
        set { _maxAlarmValue = value; }
    }

    /// <summary>
    /// Аварийно нижний предел параметра (double)
    /// </summary>
    public double minalarmvalue
    {
        get { return this._minAlarmValue; }
        set { _minAlarmValue = value; }
    }

    /// <summary>
    /// Шаг изменения значения параметра (double)
    /// </summary>
    public double stepvalue
    {
        get { return this._stepValue; }
        set { _stepValue = value; }
    }

    /// <summary>
    /// Число знаков после запятой (int)
    /// </summary>
    public int @decimal
    {
        // The @ prefix lets the keyword be a member name; reflection and binding see it as
        // "decimal".
        get { return this._decimals; }
        set { _decimals = value; }
    }

    /// <summary>
    /// Всплывающая подсказка (string)
    /// </summary>
    public string tooltip
    {
        get { return this._tooltip; }
        set { _tooltip = value; }
    }

    /// <summary>
    /// Отображаемое имя (string)
    /// </summary>
    public string showname
    {
        get { return this._showName; }
        set { _showName = value; }
    }

    /// <summary>
    /// Единица измерения параметра (string)
    /// </summary>
    public string Unit
    {
        get { return this._unit; }
        set { _unit = value; }
    }

    /// <summary>
    /// Видимость параметра (true/false) (bool)
    /// </summary>
    public bool visible
    {
        get { return this._visible; }
        set { _visible = value; }
    }

    /// <summary>
    /// Доступность параметра (true/false) (bool)
    /// </summary>
    public bool enable
    {
        get { return this._enabled; }
        set { _enabled = value; }
    }
}

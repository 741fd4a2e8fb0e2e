/// <summary>
/// Plain holder for one numeric parameter's settings. Setters store values as given: nothing here
/// keeps minimum &lt;= default and current &lt;= maximum, or the alarm limits inside that range, so
/// whoever fills it must.
/// </summary>
internal sealed class ValueParameter
{
    private string _kind;
    private double _currentValue;
    private double _defaultValue;
    private double _maxValue;
    private double _minValue;
    private double _maxAlarmValue;
    private double _minAlarmValue;
    /// <summary>
    /// The step is not checked either; zero or a negative step is stored unchanged.
    /// </summary>
    private double _stepValue;
    /// <summary>
    /// Digits after the decimal point; a negative count is stored as is.
    /// </summary>
    private int _decimals;
    private string _tooltip;
    private string _showName;
    private string _unit;
    private bool _visible;
    /// <summary>
    /// Until set, fields hold their defaults: zero for numbers, null for strings, false for both
    /// flags.
    /// </summary>
    private bool _enable;

    public string Kind
    {
        get
        {
            return _kind;
        }
        set
        {
            _kind = value;
        }
    }
    /// <summary>
    /// Текущее значение параметра.
    /// </summary>
    public double currentvalue
    {
        get
        {
            return _currentValue;
        }
        set
        {
            _currentValue = value;
        }
    }
    /// <summary>
    /// Значение параметра по умолчанию.
    /// </summary>
    public double defaultvalue
    {
        get
        {
            return _defaultValue;
        }
        set
        {
            _defaultValue = value;
        }
    }
    /// <summary>
    /// Максимальное значение параметра.
    /// </summary>
    public double maxvalue
    {
        get
        {
            return _maxValue;
        }
        set
        {
            _maxValue = value;
        }
    }
    /// <summary>
    /// Минимальное значение параметра.
    /// </summary>
    public double minvalue
    {
        get
        {
            return _minValue;
        }
        set
        {
            _minValue = value;
        }
    }
    /// <summary>
    /// Максимальное тревожное значение параметра.
    /// </summary>
    public double maxalarmvalue
    {
        get
        {
            return _maxAlarmValue;
        }
        set
        {
            _maxAlarmValue = value;
        }
    }
    /// <summary>
    /// Минимальное тревожное значение параметра.
    /// </summary>
    public double minalarmvalue
    {
        get
        {
            return _minAlarmValue;
        }
        set
        {
            _minAlarmValue = value;
        }
    }
    /// <summary>
    /// Шаг изменения параметра.
    /// </summary>
    public double stepvalue
    {
        get
        {
            return _stepValue;
        }
        set
        {
            _stepValue = value;
        }
    }
    /// <summary>
    /// Количество цифр после запятой.
    /// </summary>
    public int @decimal
    {
        get
        {
            return _decimals;
        }
        set
        {
            _decimals = value;
        }
    }
    /// <summary>
    /// Текст всплывающей подсказки.
    /// </summary>
    public string tooltip
    {
        get
        {
            return _tooltip;
        }
        set
        {
            _tooltip = value;
        }
    }
    /// <summary>
    /// Имя для отображения.
    /// </summary>
    public string showname
    {
        get
        {
            return _showName;
        }
        set
        {
            _showName = value;
        }
    }
    /// <summary>
    /// Единица измерения.
    /// </summary>
    public string Unit
    {
        get
        {
            return _unit;
        }
        set
        {
            _unit = value;
        }
    }
    /// <summary>
    /// Видим ли параметр.
    /// </summary>
    public bool visible
    {
        get
        {
            return _visible;
        }
        set
        {
            _visible = value;
        }
    }
    /// <summary>
    /// Доступен ли параметр.
    /// </summary>
    public bool enable
    {
        get
        {
            return _enable;
        }
        set
        {
            _enable = value;
        }
    }
}

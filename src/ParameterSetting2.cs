/// <summary>
/// 数字输入框控件类数据.
/// </summary>
internal sealed class ParameterSetting2
{
    /// <summary>
    /// Holds the settings of a decimal input control: double current and default values, upper and
    /// lower limits, upper and lower alarm thresholds and step, a count of decimal places, and
    /// tooltip, display name, unit, visible and enabled flags. Each property only reads or writes
    /// its field, so no value is clamped, rounded or ordered against another here.
    /// </summary>
    private string _kind;
    /// <summary>
    /// Kept at full double precision; it is not rounded to the decimal place count when set.
    /// </summary>
    private double _currentValue;
    private double _defaultValue;
    /// <summary>
    /// Limits are not checked against each other or against currentvalue.
    /// </summary>
    private double _maxValue;
    private double _minValue;
    /// <summary>
    /// Alarm thresholds are stored apart from the limits; nothing here keeps them inside minvalue
    /// and maxvalue.
    /// </summary>
    private double _maxAlarmValue;
    private double _minAlarmValue;
    /// <summary>
    /// A step such as 0.1 has no exact binary double form, so repeated additions of it may leave
    /// small errors.
    /// </summary>
    private double _stepValue;
    private int _decimal;
    private string _tooltip;
    private string _showName;
    private string _unit;
    private bool _visible;
    private bool _enable;

    /// <summary>
    /// 控件类型.
    /// </summary>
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
    /// 控件显示值.
    /// </summary>
    public double currentvalue
    {
        get
        {
            return _currentValue;
        }
        set
        {
            // Any double is accepted, including NaN or infinity.
            _currentValue = value;
        }
    }

    /// <summary>
    /// 控件默认值.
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
    /// 控件最大值.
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
    /// 控件最小值.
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
    /// 控件最大告警值.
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
    /// 控件最小告警值.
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
    /// 控件修改递增/递减值.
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
    /// 控件小数点位数.
    /// </summary>
    public int @decimal
    {
        get
        {
            return _decimal;
        }
        set
        {
            _decimal = value;
        }
    }

    /// <summary>
    /// 控件提示文本.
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
    /// 控件界面显示名称.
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
    /// 控件单位.
    /// </summary>
    public string Unit
    {
        get
        {
            return _unit;
        }
        // Unit is a free string with no link to how the number is formatted here.
        set
        {
            _unit = value;
        }
    }

    /// <summary>
    /// 控件是否显示.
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
    /// 控件是否可修改.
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

/// <summary>
/// Holds one text-valued parameter's values, labels and visibility and availability flags as plain
/// read-write properties. No setter checks or links fields, so null or empty strings are stored as
/// given, and changing the default never alters the current value.
/// </summary>
internal sealed class TextParameter2
{
    /// <summary>
    /// String fields stay null until assigned.
    /// </summary>
    private string _kind;
    /// <summary>
    /// Kept apart from _defaultValue; nothing here copies one into the other.
    /// </summary>
    private string _currentValue;
    private string _defaultValue;
    private string _tooltip;
    private string _showName;
    /// <summary>
    /// Both flags start false, so a new instance is hidden and disabled until they are set.
    /// </summary>
    private bool _visible;
    private bool _enable;

    /// <summary>
    /// Free text; no set of allowed kinds is checked.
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
    /// Текущее значение параметра.
    /// </summary>
    public string currentvalue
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
    public string defaultvalue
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

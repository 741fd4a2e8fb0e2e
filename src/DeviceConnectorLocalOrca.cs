/// <summary>
/// Holds three small, unrelated types. custompara is a mutable record for one numeric parameter:
/// its current, default, limit, alarm and step values, decimal count, display text, visibility and
/// enabled flag. CommandBlock is a plain get/set holder for a priority, retry count, label, parent
/// expression and tick count. AlignLeftIcon draws a two-part icon. Neither data type checks or
/// links its values, so, for example, nothing keeps currentvalue between minvalue and maxvalue.
/// </summary>
internal sealed class custompara
{
    private string _type;
    private double _currentvalue;
    private double _defaultvalue;
    private double _maxvalue;
    private double _minvalue;
    private double _maxalarmvalue;
    private double _minalarmvalue;
    private double _stepvalue;
    private int _decimal;
    private string _tooltip;
    private string _showname;
    private string _unit;
    private bool _visible;
    private bool _enable;

    public string type { get { return _type; } set { _type = value; } }
    public double currentvalue { get { return _currentvalue; } set { _currentvalue = value; } }
    public double defaultvalue { get { return _defaultvalue; } set { _defaultvalue = value; } }
    public double maxvalue { get { return _maxvalue; } set { _maxvalue = value; } }
    public double minvalue { get { return _minvalue; } set { _minvalue = value; } }
    public double maxalarmvalue { get { return _maxalarmvalue; } set { _maxalarmvalue = value; } }
    public double minalarmvalue { get { return _minalarmvalue; } set { _minalarmvalue = value; } }
    public double stepvalue { get { return _stepvalue; } set { _stepvalue = value; } }
    /// <summary>
    /// The @ prefix lets the keyword decimal be used as the property name, and it holds an int.
    /// </summary>
    public int @decimal { get { return _decimal; } set { _decimal = value; } }
    public string tooltip { get { return _tooltip; } set { _tooltip = value; } }
    public string showname { get { return _showname; } set { _showname = value; } }
    public string unit { get { return _unit; } set { _unit = value; } }
    public bool visible { get { return _visible; } set { _visible = value; } }
    public bool enable { get { return _enable; } set { _enable = value; } }
}

internal sealed class CommandBlock
{
    private int priority;
    private int retryCount;
    private string label;
    private ConditionExpression parent;
    private long ticks;

    /// <summary>
    /// No setter checks its input, so priority and retry count accept any int, including negative
    /// values.
    /// </summary>
    public int GetPriority()
    {
        return priority;
    }
    public void SetPriority(int a)
    {
        priority = a;
    }
    public int GetRetryCount()
    {
        return retryCount;
    }
    public void SetRetryCount(int a)
    {
        retryCount = a;
    }
    public string GetLabel()
    {
        return label;
    }
    public void SetLabel(string a)
    {
        label = a;
    }
    public ConditionExpression GetParent()
    {
        return parent;
    }
    public void SetParent(ConditionExpression a)
    {
        parent = a;
    }
    public long GetTicks()
    {
        return ticks;
    }
    public void SetTicks(long a)
    {
        ticks = a;
    }
}

internal sealed class AlignLeftIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Both x values are 0.1, so this line is vertical, running from 0.1 to 0.9 near the left
        // edge, beside the rectangle drawn next.
        DrawLine(0.1f, 0.1f, 0.1f, 0.9f, ColorPalette.GetLineColor(), 2f);
        DrawRectangle(0.25f, 0.25f, 0.5f, 0.5f, ColorPalette.GetStrokePaint(), true, 2f);
    }
}

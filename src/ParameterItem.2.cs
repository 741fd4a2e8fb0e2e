/// <summary>
/// Holds a numeric setting as plain doubles: current and default values, a min/max range, a
/// separate min/max alarm range, a step size and a decimal-places count. It also carries a display
/// name, unit, tooltip, and visibility and enable flags. Every setter stores its value unchanged,
/// so no relation among these fields is enforced.
/// </summary>
internal sealed class ParameterItem
{
    private string _type;
    public string ValueKind
    {
        get { return _type; }
        set
        {
            _type = value;
        }
    }
    private double _currentvalue;
    public double currentvalue
    {
        get { return _currentvalue; }
        set
        {
            _currentvalue = value;
        }
    }
    private double _defaultvalue;
    public double defaultvalue
    {
        get { return _defaultvalue; }
        set
        {
            _defaultvalue = value;
        }
    }
    private double _maxvalue;
    public double maxvalue
    {
        get { return _maxvalue; }
        set
        {
            _maxvalue = value;
        }
    }
    private double _minvalue;
    public double minvalue
    {
        get { return _minvalue; }
        set
        {
            _minvalue = value;
        }
    }
    /// <summary>
    /// The alarm bounds are independent of minvalue and maxvalue. Nothing checks that they lie
    /// inside that range or that minalarmvalue is below maxalarmvalue.
    /// </summary>
    private double _maxalarmvalue;
    public double maxalarmvalue
    {
        get { return _maxalarmvalue; }
        set
        {
            _maxalarmvalue = value;
        }
    }
    private double _minalarmvalue;
    public double minalarmvalue
    {
        get { return _minalarmvalue; }
        set
        {
            _minalarmvalue = value;
        }
    }
    private double _stepvalue;
    public double stepvalue
    {
        get { return _stepvalue; }
        set
        {
            _stepvalue = value;
        }
    }
    private int _decimal;
    /// <summary>
    /// The @ prefix lets the C# keyword decimal serve as the property name. Any int is stored,
    /// including zero or negatives.
    /// </summary>
    public int @decimal
    {
        get { return _decimal; }
        set
        {
            _decimal = value;
        }
    }
    private string _tooltip;
    public string tooltip
    {
        get { return _tooltip; }
        set
        {
            _tooltip = value;
        }
    }
    private string _showname;
    public string showname
    {
        get { return _showname; }
        set
        {
            _showname = value;
        }
    }
    private string _unit;
    public string Unit
    {
        get { return _unit; }
        set
        {
            _unit = value;
        }
    }
    private bool _visible;
    public bool visible
    {
        get { return _visible; }
        set
        {
            _visible = value;
        }
    }
    private bool _enable;
    public bool enable
    {
        get { return _enable; }
        set
        {
            _enable = value;
        }
    }
}

/// <summary>
/// Each numeric setting is a plain holder of int fields. No setter checks a value against another,
/// so currentvalue can lie outside minvalue..maxvalue, and minvalue can exceed maxvalue. Any
/// clamping or range checking has to happen in whatever reads or fills these objects.
/// </summary>
internal sealed class ParameterSetting2
{
    /// <summary>
    /// The string fields start as null until they are assigned, and a null assigned later is kept
    /// as it is. Code that displays type, tooltip, showname or unit must allow for null.
    /// </summary>
    private string _type;
    public string type
    {
        get { return _type; }
        set { _type = value;}
    }

    /// <summary>
    /// currentvalue is written as given, with no rounding to stepvalue and no clamping. Code that
    /// steps a value, for example from 10 by a stepvalue of 5 up to a maxvalue of 22, must stop at
    /// 20 itself. A stepvalue of zero or below is stored unchanged, so any loop that advances by it
    /// must guard against it.
    /// </summary>
    private int _currentvalue;
    public int currentvalue
    {
        get { return _currentvalue; }
        set { _currentvalue = value;}
    }

    private int _defaultvalue;
    public int defaultvalue
    {
        get { return _defaultvalue; }
        set { _defaultvalue = value;}
    }

    private int _maxvalue;
    public int maxvalue
    {
        get { return _maxvalue; }
        set { _maxvalue = value; }
    }

    private int _minvalue;
    public int minvalue
    {
        get { return _minvalue; }
        set { _minvalue = value; }
    }

    /// <summary>
    /// The alarm limits are kept apart from the hard limits, and no rule ties them together.
    /// Nothing here requires minalarmvalue to be at least minvalue or maxalarmvalue to be at most
    /// maxvalue.
    /// </summary>
    private int _maxalarmvalue;
    public int maxalarmvalue
    {
        get { return _maxalarmvalue; }
        set { _maxalarmvalue = value; }
    }

    private int _minalarmvalue;
    public int minalarmvalue
    {
        get { return _minalarmvalue; }
        set { _minalarmvalue = value; }
    }

    private int _stepvalue;
    public int stepvalue
    {
        get { return _stepvalue; }
        set { _stepvalue = value; }
    }

    private string _tooltip;
    public string tooltip
    {
        get { return _tooltip; }
        set { _tooltip = value; }
    }

    private string _showname;
    public string showname
    {
        get { return _showname; }
        set { _showname = value; }
    }

    private string _unit;
    public string unit
    {
        get { return _unit; }
        set { _unit = value; }
    }

    /// <summary>
    /// Both flags start as false, so a setting built without assigning them is hidden and disabled.
    /// visible and enable are separate flags, and neither setter changes the other.
    /// </summary>
    private bool _visible;
    public bool visible
    {
        get { return _visible; }
        set { _visible = value; }
    }

    private bool _enable;
    public bool enable
    {
        get { return _enable; }
        set { _enable = value; }
    }
}

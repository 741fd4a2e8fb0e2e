/// <summary>
///  signed int setting data type 
/// </summary>
internal sealed class NumericParameter2
{
    /// <summary>
    /// Setters store values as given; nothing here keeps currentvalue or the alarm limits within
    /// minvalue..maxvalue, so callers must check ranges themselves.
    /// </summary>
    string _type = null;
    int _currentvalue;
    int _defaultvalue;
    int _maxvalue;
    int _minvalue;
    int _maxalarmvalue;
    int _minalarmvalue;
    int _stepvalue;
    /// <summary>
    /// String members start null, not empty, so readers must handle a null tooltip, name or unit.
    /// </summary>
    string _tooltip = null;
    string _showname = null;
    string _unit = null;
    /// <summary>
    /// Both flags default to false, so a new parameter is hidden and disabled until they are set.
    /// </summary>
    bool _visible;
    bool _enable;
    public string Kind
    {
        get { return _type; }
        set { _type = value; }
    }

    public int currentvalue
    {
        get { return _currentvalue; }
        set { _currentvalue = value; }
    }
    public int defaultvalue
    {
        get { return _defaultvalue; }
        set { _defaultvalue = value; }
    }

    public int maxvalue
    {
        get { return _maxvalue; }
        set { _maxvalue = value; }
    }

    public int minvalue
    {
        get { return _minvalue; }
        set { _minvalue = value; }
    }

    public int maxalarmvalue
    {
        get { return _maxalarmvalue; }
        set { _maxalarmvalue = value; }
    }
    public int minalarmvalue
    {
        get { return _minalarmvalue; }
        set { _minalarmvalue = value; }
    }

    public int stepvalue
    {
        get { return _stepvalue; }
        set { _stepvalue = value; }
    }
    public string tooltip
    {
        get { return _tooltip; }
        set { _tooltip = value; }
    }

    public string showname
    {
        get { return _showname; }
        set { _showname = value; }
    }

    public string Unit
    {
        get { return _unit; }
        set { _unit = value; }
    }

    public bool visible
    {
        get { return _visible; }
        set { _visible = value; }
    }

    public bool enable
    {
        get { return _enable; }
        set { _enable = value; }
    }
}

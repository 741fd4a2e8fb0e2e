/// <summary>
/// Holds the settings of one numeric parameter as plain get/set properties; each setter stores its
/// value as given, so nothing here checks or keeps any range, step or alarm relation between the
/// fields, and nothing reacts to a change.
/// </summary>
internal sealed class NumericParameter
{
    private string _type;

    public string ParameterType
    {
        get { return _type; }
        set { _type = value; }
    }
    /// <summary>
    /// Like the other doubles, this starts at 0 until set, and nothing clamps it between minvalue
    /// and maxvalue or snaps it to stepvalue.
    /// </summary>
    private double _currentvalue;

    public double currentvalue
    {
        get { return _currentvalue; }
        set { _currentvalue = value; }
    }
    private double _defaultvalue;

    public double defaultvalue
    {
        get { return _defaultvalue; }
        set { _defaultvalue = value; }
    }
    private double _maxvalue;

    public double maxvalue
    {
        get { return _maxvalue; }
        set { _maxvalue = value; }
    }
    private double _minvalue;

    public double minvalue
    {
        get { return _minvalue; }
        set { _minvalue = value; }
    }
    private double _maxalarmvalue;

    public double maxalarmvalue
    {
        get { return _maxalarmvalue; }
        set { _maxalarmvalue = value; }
    }
    private double _minalarmvalue;

    public double minalarmvalue
    {
        get { return _minalarmvalue; }
        set { _minalarmvalue = value; }
    }
    private double _stepvalue;

    public double stepvalue
    {
        get { return _stepvalue; }
        set { _stepvalue = value; }
    }
    /// <summary>
    /// Any int is accepted here, negative ones included.
    /// </summary>
    private int _decimal;

    public int @decimal
    {
        get { return _decimal; }
        set { _decimal = value; }
    }
    /// <summary>
    /// The string fields stay null until set, so callers reading them should allow for null.
    /// </summary>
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

    public string Unit
    {
        get { return _unit; }
        set { _unit = value; }
    }
    /// <summary>
    /// Both flags start false, so a new instance is neither visible nor enabled until they are set.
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

/// <summary>
/// Holds the same numeric setting data as NumericDescriptor, with fields and properties of matching
/// names and types. Because it is a separate class, an instance of one cannot be assigned to the
/// other; moving values across means copying each property.
/// </summary>
internal sealed class NumericSettings
{
    private string _type;

    private double _currentvalue;

    private double _defaultvalue;

    private double _maxvalue;

    private double _minvalue;
    /// <summary>
    /// Alarm limits are stored independently of maxvalue and minvalue; nothing checks that they lie
    /// inside that range or that the minimum alarm stays below the maximum.
    /// </summary>
    private double _maxalarmvalue;
    private double _minalarmvalue;
    private double _stepvalue;
    private int _decimal;

    private string _tooltip;

    private string _showname;

    private string _unit;
    private bool _visible;

    private bool _enable;


    public string PointType { get => _type; set => _type = value; }
    public double currentvalue { get => _currentvalue; set => _currentvalue = value; }
    public double defaultvalue { get => _defaultvalue; set => _defaultvalue = value; }
    public double maxvalue { get => _maxvalue; set => _maxvalue = value; }
    public double minvalue { get => _minvalue; set => _minvalue = value; }
    public double maxalarmvalue { get => _maxalarmvalue; set => _maxalarmvalue = value; }
    public double minalarmvalue { get => _minalarmvalue; set => _minalarmvalue = value; }
    public double stepvalue { get => _stepvalue; set => _stepvalue = value; }
    public int @decimal { get => _decimal; set => _decimal = value; }
    public string tooltip { get => _tooltip; set => _tooltip = value; }
    public string showname { get => _showname; set => _showname = value; }
    public string Unit { get => _unit; set => _unit = value; }
    public bool visible { get => _visible; set => _visible = value; }
    public bool enable { get => _enable; set => _enable = value; }
}

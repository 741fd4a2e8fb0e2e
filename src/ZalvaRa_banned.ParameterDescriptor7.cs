using System;

/// <summary>
/// Plain value holder. Setters store values as given, so any ordering between the min, max and
/// alarm limits is left to whoever fills it.
/// </summary>
internal sealed class ParameterDescriptor7
{
    string _type;
    public string type { get => _type; set => _type = value; }
    double _currentvalue;
    public double currentvalue { get => _currentvalue; set => _currentvalue = value; }
    double _defaultvalue;
    public double defaultvalue { get => _defaultvalue; set => _defaultvalue = value; }
    double _maxvalue;
    public double maxvalue { get => _maxvalue; set => _maxvalue = value; }
    double _minvalue;
    public double minvalue { get => _minvalue; set => _minvalue = value; }
    double _maxalarmvalue;
    public double maxalarmvalue { get => _maxalarmvalue; set => _maxalarmvalue = value; }
    double _minalarmvalue;
    public double minalarmvalue { get => _minalarmvalue; set => _minalarmvalue = value; }
    double _stepvalue;
    public double stepvalue { get => _stepvalue; set => _stepvalue = value; }
    int _decimal;
    public int @decimal { get => _decimal; set => _decimal = value; }
    string _tooltip;
    public string tooltip { get => _tooltip; set => _tooltip = value; }
    string _showname;
    public string showname { get => _showname; set => _showname = value; }
    string _unit;
    public string unit { get => _unit; set => _unit = value; }
    bool _visible;
    public bool visible { get => _visible; set => _visible = value; }
    bool _enable;
    public bool enable { get => _enable; set => _enable = value; }
}

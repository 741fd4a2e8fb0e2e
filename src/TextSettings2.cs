/// <summary>
/// Stores one text setting for display: current and default strings, name, tooltip, type label and
/// visible and enable flags. Every property is a plain pass-through to its field, so null or empty
/// strings are kept as given.
/// </summary>
internal sealed class TextSettings2
{
    private string _type;

    private string _currentvalue;

    private string _defaultvalue;
    private string _tooltip;

    private string _showname;


    private bool _visible;

    private bool _enable;


    public string PointType { get => _type; set => _type = value; }
    public string currentvalue { get => _currentvalue; set => _currentvalue = value; }
    public string defaultvalue { get => _defaultvalue; set => _defaultvalue = value; }
    public string tooltip { get => _tooltip; set => _tooltip = value; }
    public string showname { get => _showname; set => _showname = value; }
    public bool visible { get => _visible; set => _visible = value; }
    public bool enable { get => _enable; set => _enable = value; }
}

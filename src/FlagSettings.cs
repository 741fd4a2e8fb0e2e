/// <summary>
/// Carries one on/off setting for display: its current and default values, name, tooltip, type
/// label and visible and enable flags. Each property reads or writes its own backing field with no
/// checks, so currentvalue is never reset to defaultvalue here.
/// </summary>
internal sealed class FlagSettings
{
    private string _type;

    private bool _currentvalue;

    private bool _defaultvalue;
    private string _tooltip;

    private string _showname;


    private bool _visible;

    private bool _enable;


    public string PointType { get => _type; set => _type = value; }
    public bool currentvalue { get => _currentvalue; set => _currentvalue = value; }
    public bool defaultvalue { get => _defaultvalue; set => _defaultvalue = value; }
    public string tooltip { get => _tooltip; set => _tooltip = value; }
    public string showname { get => _showname; set => _showname = value; }
    public bool visible { get => _visible; set => _visible = value; }
    public bool enable { get => _enable; set => _enable = value; }
}

/// <summary>
/// Holds the settings of one numeric parameter: its current and default value, hard and alarm
/// limits, step, decimal places, tooltip, display name, unit, and visible and enabled flags. Each
/// property reads and writes its backing field directly, with no range check, rounding or change
/// notification, so limits such as minvalue and maxalarmvalue are stored but not enforced here.
/// </summary>
class ParameterDescriptor3
{
    private string m_type;
    /// <summary>
    /// With no constructor, fields start at type defaults: zero numbers, null strings and false
    /// flags, so a new descriptor is hidden and disabled until set.
    /// </summary>
    private double m_currentvalue;
    private double m_defaultvalue;
    private double m_maxvalue;
    private double m_minvalue;
    private double m_maxalarmvalue;
    private double m_minalarmvalue;
    private double m_stepvalue;
    private int m_decimal;
    private string m_tooltip;
    private string m_showname;
    private string m_unit;
    private bool m_visible;
    private bool m_enable;


    public string Kind { get { return this.m_type; } set { this.m_type = value; } }
    public double currentvalue { get { return this.m_currentvalue; } set { this.m_currentvalue = value; } }
    public double defaultvalue { get { return this.m_defaultvalue; } set { this.m_defaultvalue = value; } }
    public double maxvalue { get { return this.m_maxvalue; } set { this.m_maxvalue = value; } }
    public double minvalue { get { return this.m_minvalue; } set { this.m_minvalue = value; } }
    public double maxalarmvalue { get { return this.m_maxalarmvalue; } set { this.m_maxalarmvalue = value; } }
    public double minalarmvalue { get { return this.m_minalarmvalue; } set { this.m_minalarmvalue = value; } }
    public double stepvalue { get { return this.m_stepvalue; } set { this.m_stepvalue = value; } }
    /// <summary>
    /// The @ prefix lets the keyword decimal serve as a property name; it holds an int count, not a
    /// decimal value.
    /// </summary>
    public int @decimal {get{return this.m_decimal; }set{this.m_decimal = value; } }
    public string tooltip { get { return this.m_tooltip; } set { this.m_tooltip = value; } }
    public string showname { get { return this.m_showname; } set { this.m_showname = value; } }
    public string Unit { get { return this.m_unit; } set { this.m_unit = value; } }
    public bool visible { get { return this.m_visible; } set { this.m_visible = value; } }
    public bool enable { get { return this.m_enable; } set { this.m_enable = value; } }
}

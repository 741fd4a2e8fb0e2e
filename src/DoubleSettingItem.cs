/// <summary>
/// Holds one floating-point numeric setting as mutable state: current and default values, hard
/// limits, alarm limits, a step, a decimal count, a unit, display text, and visible and enable
/// flags. Every property is a direct get and set over its own field, so nothing is clamped, rounded
/// or validated on assignment.
/// </summary>
internal sealed class DoubleSettingItem
{
    private string atype;
    private double acurval;
    private double adefval;
    private double amaxval;
    private double aminval;
    private double amaxalarmval;
    private double aminalarmval;
    private double astepval;
    private int adecimal;
    private string atooltip;
    private string ashowname;
    private string aunit;
    private bool avisible;
    private bool aenable;
    
    public string TypeName
    {
        get { return atype; }
        set { atype = value;}
    }

    public double currentvalue
    {
        get { return acurval; }
        set { acurval = value;}
    }

    public double defaultvalue
    {
        get { return adefval; }
        set { adefval = value;}
    }

    /// <summary>
    /// No property keeps minvalue below maxvalue, the alarm limits inside them, or currentvalue in
    /// range; callers decide any ordering.
    /// </summary>
    public double maxvalue
    {
        get { return amaxval; }
        set { amaxval = value;}
    }

    public double minvalue
    {
        get { return aminval; }
        set { aminval = value;}
    }

    public double maxalarmvalue
    {
        get { return amaxalarmval; }
        set { amaxalarmval = value;}
    }

    public double minalarmvalue
    {
        get { return aminalarmval; }
        set{aminalarmval = value;}
    }

    /// <summary>
    /// stepvalue is stored as given, including zero or a negative number.
    /// </summary>
    public double stepvalue
    {
        get { return astepval; }
        set { astepval = value;}
    }

    /// <summary>
    /// The @ prefix lets the keyword decimal serve as the property name; the value is an int count,
    /// not the decimal type.
    /// </summary>
    public int @decimal
    {
        get { return adecimal; }
        set { adecimal = value;}
    }

    public string tooltip
    {
        get{ return atooltip; }
        set { atooltip = value;}
    }

    public string showname
    {
        get { return ashowname; }
        set { ashowname = value;}
    }
    
    public string Unit
    {
        get { return aunit; }
        set { aunit = value;}
    }


    public bool visible
    {
        get { return avisible; }
        set { avisible = value;}
    }

    public bool enable
    {
        get { return aenable; }
        set { aenable = value;}
    }
}

/// <summary>
/// Holds one integer numeric setting as mutable state: current and default values, hard limits,
/// alarm limits, a step, a unit, display text, and visible and enable flags. Each property directly
/// gets or sets its field, with no clamping or validation on assignment.
/// </summary>
internal sealed class IntSettingRecord
{
    private string atype;
    private int acurval;
    private int adefval;
    private int amaxval;
    private int aminval;
    private int amaxalarmval;
    private int aminalarmval;
    private int astepval;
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

    public int currentvalue
    {
        get { return acurval; }
        set { acurval = value;}
    }

    public int defaultvalue
    {
        get { return adefval; }
        set { adefval = value;}
    }

    /// <summary>
    /// maxvalue and minvalue are independent ints; nothing keeps them ordered or keeps currentvalue
    /// between them.
    /// </summary>
    public int maxvalue
    {
        get { return amaxval; }
        set { amaxval = value;}
    }

    public int minvalue
    {
        get { return aminval; }
        set { aminval = value;}
    }

    public int maxalarmvalue
    {
        get { return amaxalarmval; }
        set { amaxalarmval = value;}
    }

    public int minalarmvalue
    {
        get { return aminalarmval; }
        set{aminalarmval = value;}
    }

    /// <summary>
    /// Zero and negative steps are stored unchanged.
    /// </summary>
    public int stepvalue
    {
        get { return astepval; }
        set { astepval = value;}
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

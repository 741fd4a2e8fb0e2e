/// <summary>
/// Carries the data for one numeric setting: its current, default, minimum, maximum, alarm-limit
/// and step values. It also holds a data type name, tooltip, display name, unit, and visibility and
/// enable flags. Every property reads and writes its private field directly, so the object is a
/// plain holder that other code fills and reads.
/// </summary>
internal sealed class ActualSecondValue
{
    private string ftype;
    private int fcurrentvalue;
    private int fdefaultvalue;
    private int fmaxvalue;
    private int fminvalue;
    private int fmaxalarmvalue;
    private int fminalarmvalue;
    private int fstepvalue;
    private string ftooltip;
    private string fshowname;
    private string funit;
    private bool fvisible;
    private bool fenable;

    public string DataType
    {
        get
        {
            return ftype;
        }
        set
        {
            ftype = value;
        }
    }
    /// <summary>
    /// The value is stored as given. Nothing clamps it to the minvalue to maxvalue range or to the
    /// step, so a caller that needs the range must check it.
    /// </summary>
    public int currentvalue
    {
        get
        {
            return fcurrentvalue;
        }
        set
        {
            fcurrentvalue = value;
        }
    }
    public int defaultvalue
    {
        get
        {
            return fdefaultvalue;
        }
        set
        {
            fdefaultvalue = value;
        }
    }
    public int maxvalue
    {
        get
        {
            return fmaxvalue;
        }
        set
        {
            fmaxvalue = value;
        }
    }
    /// <summary>
    /// Neither setter compares the minimum with the maximum, so a minvalue above maxvalue is kept
    /// as set.
    /// </summary>
    public int minvalue
    {
        get
        {
            return fminvalue;
        }
        set
        {
            fminvalue = value;
        }
    }
    /// <summary>
    /// The alarm limits are independent of minvalue and maxvalue, and no code here keeps them
    /// inside that range.
    /// </summary>
    public int maxalarmvalue
    {
        get
        {
            return fmaxalarmvalue;
        }
        set
        {
            fmaxalarmvalue = value;
        }
    }
    public int minalarmvalue
    {
        get
        {
            return fminalarmvalue;
        }
        set
        {
            fminalarmvalue = value;
        }
    }
    /// <summary>
    /// Any int is accepted, including zero or a negative step.
    /// </summary>
    public int stepvalue
    {
        get
        {
            return fstepvalue;
        }
        set
        {
            fstepvalue = value;
        }
    }
    public string tooltip
    {
        get
        {
            return ftooltip;
        }
        set
        {
            ftooltip = value;
        }
    }
    public string showname
    {
        get
        {
            return fshowname;
        }
        set
        {
            fshowname = value;
        }
    }
    public string Unit
    {
        get
        {
            return funit;
        }
        set
        {
            funit = value;
        }
    }
    public bool visible
    {
        get
        {
            return fvisible;
        }
        set
        {
            fvisible = value;
        }
    }
    public bool enable
    {
        get
        {
            return fenable;
        }
        set
        {
            fenable = value;
        }
    }
}

/// <summary>
/// Holds one adjustable value together with its limits and display data. The setters store values
/// exactly as given. Nothing keeps the current value between minvalue and maxvalue, keeps the alarm
/// limits inside that range, or ties the values to stepvalue, so any such check is left to the code
/// that uses them.
/// </summary>
internal sealed class ValueSpec
{
    private string expt;
    private int expi;
    private int expd;
    private int expa;
    private int expl;
    private int expmaxa;
    private int expmina;
    private int expss;
    private string expto;
    private string exps;
    private string expu;
    private bool spva;
    private bool spve;

    public string DataType
    {
        get
        {
            return expt;
        }
        set
        {
            expt = value;
        }
    }

    public int currentvalue
    {
        get
        {
            return expi;
        }
        set
        {
            expi = value;
        }
    }

    public int defaultvalue
    {
        get
        {
            return expd;
        }
        set
        {
            expd = value;
        }
    }

    public int maxvalue
    {
        get
        {
            return expa;
        }
        set
        {
            expa = value;
        }
    }

    public int minvalue
    {
        get
        {
            return expl;
        }
        set
        {
            expl = value;
        }
    }

    public int maxalarmvalue
    {
        get
        {
            return expmaxa;
        }
        set
        {
            expmaxa = value;
        }
    }

    public int minalarmvalue
    {
        get
        {
            return expmina;
        }
        set
        {
            expmina = value;
        }
    }

    public int stepvalue
    {
        get
        {
            return expss;
        }
        set
        {
            expss = value;
        }
    }

    public string tooltip
    {
        get
        {
            return expto;
        }
        set
        {
            expto = value;
        }
    }

    public string showname
    {
        get
        {
            return exps;
        }
        set
        {
            exps = value;
        }
    }

    public string Unit
    {
        get
        {
            return expu;
        }
        set
        {
            expu = value;
        }
    }

    public bool visible
    {
        get
        {
            return spva;
        }
        set
        {
            spva = value;
        }
    }

    public bool enable
    {
        get
        {
            return spve;
        }
        set
        {
            spve = value;
        }
    }
}


/// <summary>
/// This type has the same members as ValueSpec but is a separate type. One cannot be passed or cast
/// where the other is expected, so values must be copied member by member. Its setters likewise do
/// no range or step checks.
/// </summary>
internal sealed class ParameterSpec
{
    private string expt;
    private int expi;
    private int expd;
    private int expA;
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
            return expA;
        }
        set
        {
            expA = value;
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

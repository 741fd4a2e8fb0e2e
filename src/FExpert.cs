/// <summary>
/// Holds the description of one adjustable integer setting: its data type, current and default
/// values, a min/max range, alarm limits, a step size, tooltip, display name, unit, and visible and
/// enabled flags. Each property only reads or writes its own backing field, with no checks. Nothing
/// here keeps the current value inside the range, or the alarm limits inside min and max, so
/// callers must keep those consistent themselves.
/// </summary>
internal sealed class ValueSpec
{
    private string dataType;
    private int valueCurrent;
    private int valueDefault;
    private int valueMax;
    private int valueMin;
    /// <summary>
    /// Backing field of maxalarmvalue; expmina and expss back minalarmvalue and stepvalue in the
    /// same way.
    /// </summary>
    private int expmaxa;
    private int expmina;
    private int expss;
    /// <summary>
    /// Backing field of tooltip.
    /// </summary>
    private string expto;
    private string displayName;
    private string unit;
    private bool isVisible;
    private bool isEnabled;

    public string DataType
    {
        get
        {
            return dataType;
        }
        set
        {
            dataType = value;
        }
    }

    public int currentvalue
    {
        get
        {
            return valueCurrent;
        }
        set
        {
            valueCurrent = value;
        }
    }

    public int defaultvalue
    {
        get
        {
            return valueDefault;
        }
        set
        {
            valueDefault = value;
        }
    }

    public int maxvalue
    {
        get
        {
            return valueMax;
        }
        set
        {
            valueMax = value;
        }
    }

    public int minvalue
    {
        get
        {
            return valueMin;
        }
        set
        {
            valueMin = value;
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
            return displayName;
        }
        set
        {
            displayName = value;
        }
    }

    public string Unit
    {
        get
        {
            return unit;
        }
        set
        {
            unit = value;
        }
    }

    public bool visible
    {
        get
        {
            return isVisible;
        }
        set
        {
            isVisible = value;
        }
    }

    public bool enable
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }
}


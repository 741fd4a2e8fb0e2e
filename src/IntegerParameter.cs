/// <summary>
/// Holds the settings of one integer parameter: its current and default value, its allowed and
/// alarm ranges, a step size, display texts, and visibility and enabled flags. Every property reads
/// and writes its backing field directly with no checks, so currentvalue may lie outside
/// minvalue..maxvalue and minvalue may exceed maxvalue. Nothing here relates the alarm bounds to
/// the allowed range or applies the step.
/// </summary>
internal sealed class IntegerParameter
{
    /// <summary>
    /// Free text; nothing in this class interprets it.
    /// </summary>
    private string dataType;

    /// <summary>
    /// Starts at 0, like every int field here, until a caller sets it.
    /// </summary>
    private int currentValue;

    private int defaultValue;

    private int maxValue;

    private int minValue;

    private int maxAlarmValue;

    private int minAlarmValue;

    /// <summary>
    /// Stored only; no setter rounds currentValue to a multiple of it, and a value of 0 is kept as
    /// is.
    /// </summary>
    private int stepValue;

    private string toolTip;

    private string showName;

    private string unitText;

    /// <summary>
    /// Both flags start false, the default for bool fields, until a caller sets them.
    /// </summary>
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
            return currentValue;
        }
        set
        {
            currentValue = value;
        }
    }

    public int defaultvalue
    {
        get
        {
            return defaultValue;
        }
        set
        {
            defaultValue = value;
        }
    }

    public int maxvalue
    {
        get
        {
            return maxValue;
        }
        set
        {
            maxValue = value;
        }
    }

    public int minvalue
    {
        get
        {
            return minValue;
        }
        set
        {
            minValue = value;
        }
    }

    public int maxalarmvalue
    {
        get
        {
            return maxAlarmValue;
        }
        set
        {
            maxAlarmValue = value;
        }
    }

    public int minalarmvalue
    {
        get
        {
            return minAlarmValue;
        }
        set
        {
            minAlarmValue = value;
        }
    }

    public int stepvalue
    {
        get
        {
            return stepValue;
        }
        set
        {
            stepValue = value;
        }
    }

    public string tooltip
    {
        get
        {
            return toolTip;
        }
        set
        {
            toolTip = value;
        }
    }

    public string showname
    {
        get
        {
            return showName;
        }
        set
        {
            showName = value;
        }
    }

    public string Unit
    {
        get
        {
            return unitText;
        }
        set
        {
            unitText = value;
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

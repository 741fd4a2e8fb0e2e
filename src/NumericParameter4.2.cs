/// <summary>
/// Holds one numeric parameter as plain values: its type, display name, tooltip and unit, its
/// current and default values, min and max limits, separate alarm limits, a step, and visibility
/// and enabled flags. Each property reads and writes its field directly, so nothing here enforces a
/// range or a step, and currentvalue may lie outside minvalue to maxvalue.
/// </summary>
internal sealed class NumericParameter4
{
    private string parameterType;

    private int currentValue;

    private int defaultValue;

    private int maxValue;

    private int minValue;

    /// <summary>
    /// The alarm limits are stored apart from min and max, and nothing here relates the two pairs.
    /// </summary>
    private int maxAlarmValue;

    private int minAlarmValue;

    /// <summary>
    /// Stored as given; a step of zero or below is not rejected.
    /// </summary>
    private int stepValue;

    private string toolTip;

    private string showName;

    private string unitName;

    /// <summary>
    /// Both flags stay false until they are set.
    /// </summary>
    private bool isVisible;

    private bool isEnabled;

    public string ParameterType
    {
        get
        {
            return parameterType;
        }
        set
        {
            parameterType = value;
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
            return unitName;
        }
        set
        {
            unitName = value;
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

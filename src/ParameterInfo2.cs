/// <summary>
/// Plain holder for a setting's value, limits, alarm bounds and display hints. Setters store values
/// exactly as given, so any ordering of min, alarm, current and max values is up to whoever sets
/// them.
/// </summary>
internal sealed class ParameterInfo2
{
    private string dataType;

    private double currentValue;

    private double defaultValue;

    private double maxValue;

    private double minValue;

    private double maxAlarmValue;

    private double minAlarmValue;

    private double stepValue;

    private int decimals;

    private string toolTip;

    private string showName;

    private string unitText;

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

    public double currentvalue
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

    public double defaultvalue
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

    public double maxvalue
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

    public double minvalue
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

    public double maxalarmvalue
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

    public double minalarmvalue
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

    public double stepvalue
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

    public int @decimal
    {
        get
        {
            return decimals;
        }
        set
        {
            decimals = value;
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

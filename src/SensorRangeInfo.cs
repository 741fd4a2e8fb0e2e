/// <summary>
/// Carries one value's settings as fourteen private fields, each exposed by a get/set property.
/// Seven doubles cover the current, default, range, alarm and step values, and an int holds the
/// decimals count. Four strings hold the type, tooltip, display name and unit, and two booleans
/// hold visibility and enabled. Every setter stores what it is given unchanged and triggers nothing
/// else. The object therefore keeps no order among the minimum, maximum and alarm limits, and never
/// checks the current value against them. Unset strings read as null, unset numbers as zero and
/// unset flags as false.
/// </summary>
internal sealed class SensorRangeInfo
{
    private string valueType;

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

    private string unit;

    private bool isVisible;

    private bool isEnabled;

    public string ValueType
    {
        get
        {
            return this.valueType;
        }
        set
        {
            this.valueType = value;
        }
    }

    public double currentvalue
    {
        get
        {
            return this.currentValue;
        }
        set
        {
            this.currentValue = value;
        }
    }

    public double defaultvalue
    {
        get
        {
            return this.defaultValue;
        }
        set
        {
            this.defaultValue = value;
        }
    }

    public double maxvalue
    {
        get
        {
            return this.maxValue;
        }
        set
        {
            this.maxValue = value;
        }
    }

    public double minvalue
    {
        get
        {
            return this.minValue;
        }
        set
        {
            this.minValue = value;
        }
    }

    public double maxalarmvalue
    {
        get
        {
            return this.maxAlarmValue;
        }
        set
        {
            this.maxAlarmValue = value;
        }
    }

    public double minalarmvalue
    {
        get
        {
            return this.minAlarmValue;
        }
        set
        {
            this.minAlarmValue = value;
        }
    }

    public double stepvalue
    {
        get
        {
            return this.stepValue;
        }
        set
        {
            this.stepValue = value;
        }
    }

    public int @decimal
    {
        get
        {
            return this.decimals;
        }
        set
        {
            this.decimals = value;
        }
    }

    public string tooltip
    {
        get
        {
            return this.toolTip;
        }
        set
        {
            this.toolTip = value;
        }
    }

    public string showname
    {
        get
        {
            return this.showName;
        }
        set
        {
            this.showName = value;
        }
    }

    public string Unit
    {
        get
        {
            return this.unit;
        }
        set
        {
            this.unit = value;
        }
    }

    public bool visible
    {
        get
        {
            return this.isVisible;
        }
        set
        {
            this.isVisible = value;
        }
    }

    public bool enable
    {
        get
        {
            return this.isEnabled;
        }
        set
        {
            this.isEnabled = value;
        }
    }
}

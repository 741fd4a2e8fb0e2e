/// <summary>
/// Holds one parameter: a kind string, integer current, default, minimum, maximum, alarm bounds and
/// step, display strings for tooltip, name and unit, and visible and enable flags. Each lower-case
/// property reads and writes exactly one private field with no checks. No setter validates or
/// clamps, so a current value outside minvalue to maxvalue, an alarm bound outside the limits, or a
/// value that does not fall on the step is stored exactly as given. Any range or step rule must be
/// enforced by the code that fills or reads these objects.
/// </summary>
internal sealed class ParameterSetting
{
    private string kind;

    private int current;

    private int defaultValue;

    private int maximum;

    private int minimum;

    private int maxAlarm;

    private int minAlarm;

    private int step;

    private string tooltipText;

    private string displayName;

    private string unitName;

    private bool isVisible;

    private bool isEnabled;

    public string type
    {
        get
        {
            return this.kind;
        }
        set
        {
            kind = value;
        }
    }

    public int currentvalue
    {
        get
        {
            return this.current;
        }
        set
        {
            current = value;
        }
    }

    public int defaultvalue
    {
        get
        {
            return this.defaultValue;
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
            return this.maximum;
        }
        set
        {
            maximum = value;
        }
    }

    public int minvalue
    {
        get
        {
            return this.minimum;
        }
        set
        {
            minimum = value;
        }
    }

    public int maxalarmvalue
    {
        get
        {
            return this.maxAlarm;
        }
        set
        {
            maxAlarm = value;
        }
    }

    public int minalarmvalue
    {
        get
        {
            return this.minAlarm;
        }
        set
        {
            minAlarm = value;
        }
    }

    public int stepvalue
    {
        get
        {
            return this.step;
        }
        set
        {
            step = value;
        }
    }

    public string tooltip
    {
        get
        {
            return this.tooltipText;
        }
        set
        {
            tooltipText = value;
        }
    }

    public string showname
    {
        get
        {
            return this.displayName;
        }
        set
        {
            displayName = value;
        }
    }

    public string unit
    {
        get
        {
            return this.unitName;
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
            return this.isVisible;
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
            return this.isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }
}

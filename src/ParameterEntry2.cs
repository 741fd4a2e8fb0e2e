/*
 * Describes one numeric parameter with the same fields and JSON names as ParameterDescriptor6: a
 * kind, current and default values, a min/max range, an alarm range, a step, a decimal count, and
 * display text and flags. System.Text.Json binds Kind and Unit to "type" and "unit" and every
 * other property under its own lowercase name. Accessors only read or write their backing fields,
 * so no ordering between min, max, the alarm bounds or the current value is enforced.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

internal sealed class ParameterEntry2
{
    private string kind;

    /// <summary>
    /// Each double starts at 0, so a member missing from the JSON reads as zero, not as unset.
    /// </summary>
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

    /// <summary>
    /// Starts false, like isEnabled, and stays false when the JSON lacks a "visible" or "enable"
    /// member.
    /// </summary>
    private bool isVisible;

    private bool isEnabled;

    [JsonPropertyName("type")]
    public string Kind
    {
        get
        {
            return kind;
        }
        set
        {
            kind = value;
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

    /// <summary>
    /// The @ prefix lets the C# keyword decimal be used as a property name; with default options
    /// its JSON member is "decimal".
    /// </summary>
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

    [JsonPropertyName("unit")]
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

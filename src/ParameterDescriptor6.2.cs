/*
 * Describes one numeric parameter as a JSON-bound record: a kind, current and default values, a
 * min/max range, an alarm range, a step, a decimal count, and display text and flags.
 * System.Text.Json maps each public property to a JSON member; Kind and Unit are renamed to "type"
 * and "unit", while the rest keep their lowercase property names. Every accessor only reads or
 * writes its backing field, so nothing checks that min lies below max or that the current value
 * sits inside either range.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

internal sealed class ParameterDescriptor6
{
    private string kind;

    /// <summary>
    /// The doubles here start at 0, so a JSON document missing one of these members deserializes it
    /// as zero rather than as absent.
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
    /// Starts false, as does isEnabled, and System.Text.Json leaves both false when the JSON has no
    /// "visible" or "enable" member.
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
    /// The @ prefix lets the C# keyword decimal serve as a property name; with default options its
    /// JSON member is plain "decimal".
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

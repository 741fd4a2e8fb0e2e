/// <summary>
/// Has the same fourteen fields and the same properties, with matching names and types, as
/// NumericParameter5. The two are still separate sealed types with no shared base and no
/// conversion, so moving data between them means copying each property in turn. Each property is a
/// bare pass-through to its field, so any value is accepted as given, including NaN, infinities,
/// null strings and bounds in either order. Until assigned, numbers read as 0, strings as null and
/// both flags as false.
/// </summary>
internal sealed class NumericParameterInfo
{
    private string dataType;

    private double currentValue;

    private double defaultValue;

    private double maxValue;

    private double minValue;

    private double maxAlarmValue;

    private double minAlarmValue;

    private double stepValue;

    /// <summary>
    /// A zero or negative count is kept unchanged, because the setter does not check it.
    /// </summary>
    private int decimalPlaces;

    private string tooltipText;

    private string showName;

    private string unit;

    private bool isVisible;

    private bool isEnabled;


    public string DataType
    {
        get
        {
            return this.dataType;
        }
        set
        {
            this.dataType = value;
        }
    }

    /// <summary>
    /// These properties are lowercase while their fields are camelCase. Reflection and
    /// property-name lookups see only the lowercase names.
    /// </summary>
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

    /// <summary>
    /// The alarm values are not checked against maxvalue or minvalue, so they may lie inside or
    /// outside the bounds.
    /// </summary>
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

    /// <summary>
    /// The verbatim @ is needed because decimal is a C# keyword. The property's runtime name is
    /// plain decimal.
    /// </summary>
    public int @decimal
    {
        get
        {
            return this.decimalPlaces;
        }
        set
        {
            this.decimalPlaces = value;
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
            this.tooltipText = value;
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

/*
 * Holds the settings of one numeric parameter: its current and default value, limits, alarm
 * limits, step, decimal count, display texts, unit, and visible and enabled flags. Each property
 * reads or writes its backing field directly, with no checks. So nothing here keeps currentvalue
 * within minvalue and maxvalue, or orders the alarm limits against them.
 */
using System;

internal sealed class ParameterSpec4
{
    /// <summary>
    /// valueType is a free string; nothing here relates it to the numeric fields.
    /// </summary>
    private string valueType;
    /// <summary>
    /// Every double field starts at 0, so all limits and values are equal until assigned.
    /// </summary>
    private double currentValue;
    private double defaultValue;
    private double maxValue;
    private double minValue;
    /// <summary>
    /// The alarm limits are stored apart from minvalue and maxvalue, and no ordering among the four
    /// is enforced.
    /// </summary>
    private double maxAlarmValue;
    private double minAlarmValue;
    private double stepValue;
    /// <summary>
    /// decimals accepts any int, negative ones included.
    /// </summary>
    private int decimals;
    /// <summary>
    /// The string fields start as null, not empty, until assigned.
    /// </summary>
    private string toolTip;
    private string showName;
    private string unitName;
    private bool isVisible;
    /// <summary>
    /// Both flags default to false, so a new instance is hidden and disabled until set.
    /// </summary>
    private bool isEnabled;
    public string ValueType
    {
        get
        {
            string result = this.valueType;
            return result;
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
            double result = this.currentValue;
            return result;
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
            double result = this.defaultValue;
            return result;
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
            double result = this.maxValue;
            return result;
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
            double result = this.minValue;
            return result;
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
            double result = this.maxAlarmValue;
            return result;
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
            double result = this.minAlarmValue;
            return result;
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
            double result = this.stepValue;
            return result;
        }
        set
        {
            this.stepValue = value;
        }
    }
    /// <summary>
    /// The @ prefix allows the C# keyword decimal as the property name; callers see it as decimal.
    /// </summary>
    public int @decimal
    {
        get
        {
            int result = this.decimals;
            return result;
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
            string result = this.toolTip;
            return result;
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
            string result = this.showName;
            return result;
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
            string result = this.unitName;
            return result;
        }
        set
        {
            this.unitName = value;
        }
    }
    public bool visible
    {
        get
        {
            bool result = this.isVisible;
            return result;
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
            bool result = this.isEnabled;
            return result;
        }
        set
        {
            this.isEnabled = value;
        }
    }
}

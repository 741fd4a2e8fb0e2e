using System;
namespace ZalvaRa;
/// <summary>
/// Descriptor for a numeric setting with a hard range, an alarm range, a step and a display
/// precision.
/// </summary>
internal sealed class NumericSetting4
{
    private string kind;
    private double currentValue;
    private double defaultValue;
    private double maxValue;
    private double minValue;
    /// <summary>
    /// Alarm bounds are stored apart from maxValue and minValue; nothing here keeps them inside
    /// that range.
    /// </summary>
    private double maxAlarmValue;
    private double minAlarmValue;
    private double stepValue;
    /// <summary>
    /// Number of digits shown after the decimal point.
    /// </summary>
    private int decimalPlaces;
    private string toolTip;
    private string showName;
    private string unit;
    private bool isVisible;
    private bool isEnabled;

    public string Kind
    {
        get => kind;
        set => this.kind = value;
    }
    public double currentvalue
    {
        get => currentValue;
        set => this.currentValue = value;
    }

    public double defaultvalue
    {
        get => defaultValue;
        set => this.defaultValue = value;
    }
    public double maxvalue
    {
        get => maxValue;
        set => this.maxValue = value;
    }
    public double minvalue
    {
        get => minValue;
        set => this.minValue = value;
    }
    public double maxalarmvalue
    {
        get => maxAlarmValue;
        set => this.maxAlarmValue = value;
    }
    public double minalarmvalue
    {
        get => minAlarmValue;
        set => this.minAlarmValue = value;
    }
    public double stepvalue
    {
        get => stepValue;
        set => this.stepValue = value;
    }
    public int @decimal
    {
        get => decimalPlaces;
        set => this.decimalPlaces = value;
    }
    public string tooltip
    {
        get => toolTip;
        set => this.toolTip = value;
    }
    public string showname
    {
        get => showName;
        set => this.showName = value;
    }
    public string Unit
    {
        get => unit;
        set => this.unit = value;
    }
    public bool visible
    {
        get => isVisible;
        set => this.isVisible = value;
    }
    public bool enable
    {
        get => isEnabled;
        set => this.isEnabled = value;
    }
}

/*
 * Holds one adjustable number with its default, range, alarm limits, step and decimal count, plus
 * display text and visibility and enable flags. Each property reads and writes its backing field
 * directly, so nothing keeps the value inside its range.
 */
using System;

internal sealed class BottomOuterCircleOffsetValue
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
    private string tooltipText;
    private string showName;
    private string unitName;
    private bool isVisible;
    private bool isEnabled;

    /// <summary>
    /// Property names keep their lowercase forms as they stand; only ValueType and Unit are
    /// capitalised.
    /// </summary>
    public string ValueType { get => this.valueType; set => this.valueType = value; }

    public double currentvalue { get => this.currentValue; set => this.currentValue = value; }

    public double defaultvalue { get => this.defaultValue; set => this.defaultValue = value; }

    public double maxvalue { get => this.maxValue; set => this.maxValue = value; }

    public double minvalue { get => this.minValue; set => this.minValue = value; }

    public double maxalarmvalue { get => this.maxAlarmValue; set => this.maxAlarmValue = value; }

    public double minalarmvalue { get => this.minAlarmValue; set => this.minAlarmValue = value; }

    public double stepvalue { get => this.stepValue; set => this.stepValue = value; }

    public int @decimal { get => this.decimals; set => this.decimals = value; }

    public string tooltip { get => this.tooltipText; set => this.tooltipText = value; }

    public string showname { get => this.showName; set => this.showName = value; }

    public string Unit { get => this.unitName; set => this.unitName = value; }

    public bool visible { get => this.isVisible; set => this.isVisible = value; }

    public bool enable { get => this.isEnabled; set => this.isEnabled = value; }
}

/*
 * Holds the settings of one integer-valued parameter as public properties: its current, default,
 * range, alarm and step values, its display text and unit, and visibility and enable flags. Each
 * property reads and writes its own private field with no other logic.
 */
using SkiaSharp;
using System;

internal sealed class NumericParameter6 {
    public string Type {
        get => parameterType;
        set => parameterType = value;
    }
    /// <summary>
    /// Setters store any int as given: nothing keeps currentvalue within minvalue and maxvalue, or
    /// the alarm limits inside that range, so any such ordering is left to the code that fills this
    /// object.
    /// </summary>
    public int currentvalue {
        get => currentValue;
        set => currentValue = value;
    }
    public int defaultvalue {
        get => defaultValue;
        set => defaultValue = value;
    }
    public int maxvalue {
        get => maxValue;
        set => maxValue = value;
    }
    public int minvalue {
        get => minValue;
        set => minValue = value;
    }
    public int maxalarmvalue {
        get => maxAlarmValue;
        set => maxAlarmValue = value;
    }
    public int minalarmvalue {
        get => minAlarmValue;
        set => minAlarmValue = value;
    }
    public int stepvalue {
        get => stepValue;
        set => stepValue = value;
    }
    public string tooltip {
        get => toolTip;
        set => toolTip = value;
    }
    public string showname {
        get => showName;
        set => showName = value;
    }
    public string Unit {
        get => unitName;
        set => unitName = value;
    }
    public bool visible {
        get => isVisible;
        set => isVisible = value;
    }
    public bool enable {
        get => isEnabled;
        set => isEnabled = value;
    }

    /// <summary>
    /// With no constructor, strings start as null, ints as 0 and bools as false until set.
    /// </summary>
    private string parameterType;
    private int currentValue;
    private int defaultValue;
    private int maxValue;
    private int minValue;
    private int maxAlarmValue;
    private int minAlarmValue;
    private int stepValue;
    private string toolTip;
    private string showName;
    private string unitName;
    private bool isVisible;
    private bool isEnabled;
}

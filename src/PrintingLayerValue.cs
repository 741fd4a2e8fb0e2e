/*
 * Holds one integer setting: its current and default values, a min/max range, alarm bounds, a step
 * size, a unit and its display data. The setters store values unchecked, so nothing keeps
 * currentvalue within minvalue..maxvalue or the alarm bounds inside that range.
 */
using System;

internal sealed class PrintingLayerValue
{
    string type;
    public string Type { set { type = value; } get { return type; } }

    int currentValue;
    public int currentvalue { set { currentValue = value; } get { return currentValue; } }
    int defaultValue;
    public int defaultvalue { set { defaultValue = value; } get { return defaultValue; } }

    int maxValue;
    public int maxvalue { set { maxValue = value; } get { return maxValue; } }

    int minValue;
    public int minvalue { set { minValue = value; } get { return minValue; } }

    /// <summary>
    /// The alarm bounds are stored apart from the hard min and max, and no code here compares them.
    /// </summary>
    int maxAlarmValue;
    public int maxalarmvalue { set { maxAlarmValue = value; } get { return maxAlarmValue; } }

    int minAlarmValue;
    public int minalarmvalue { set { minAlarmValue = value; } get { return minAlarmValue; } }

    /// <summary>
    /// The step is only stored; no property rounds currentvalue to it.
    /// </summary>
    int stepValue;
    public int stepvalue { set { stepValue = value; } get { return stepValue; } }

    string toolTip;
    public string tooltip { set { toolTip = value; } get { return toolTip; } }

    string showName;
    public string showname { set { showName = value; } get { return showName; } }

    string unit;
    public string Unit { set { unit = value; } get { return unit; } }

    bool isVisible;
    public bool visible { set { isVisible = value; } get { return isVisible; } }

    bool isEnabled;
    public bool enable { set { isEnabled = value; } get { return isEnabled; } }
}

/*
 * Holds one integer count setting with the same members as PrintingLayerValue: its current and
 * default values, min and max, alarm bounds, step, unit and display data. Properties store values
 * unchecked, so a new instance reads 0 for every number and null for every string until set, and
 * nothing enforces min <= current <= max.
 */
using System;

internal sealed class TransitionLayerCount
{
    string typeName;
    /// <summary>
    /// This field is declared next to typeName but backs currentvalue, not Type.
    /// </summary>
    int currentValue;
    public string Type { set { typeName = value; } get { return typeName; } }

    public int currentvalue { set { currentValue = value; } get { return currentValue; } }
    int defaultValue;
    public int defaultvalue { set { defaultValue = value; } get { return defaultValue; } }

    int maxValue;
    public int maxvalue { set { maxValue = value; } get { return maxValue; } }

    int minValue;
    public int minvalue { set { minValue = value; } get { return minValue; } }

    int maxAlarmValue;
    public int maxalarmvalue { set { maxAlarmValue = value; } get { return maxAlarmValue; } }

    int minAlarmValue;
    public int minalarmvalue { set { minAlarmValue = value; } get { return minAlarmValue; } }

    int stepValue;
    public int stepvalue { set { stepValue = value; } get { return stepValue; } }

    string toolTip;
    public string tooltip { set { toolTip = value; } get { return toolTip; } }

    string showName;
    public string showname { set { showName = value; } get { return showName; } }

    string unitName;
    public string Unit { set { unitName = value; } get { return unitName; } }

    bool isVisible;
    public bool visible { set { isVisible = value; } get { return isVisible; } }

    bool isEnabled;
    public bool enable { set { isEnabled = value; } get { return isEnabled; } }
}

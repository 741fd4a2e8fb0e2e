using System;
using System.Collections.Generic;
using SkiaSharp;

class ParameterSettings
{
    private string typeName;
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
    public string Type { get { return typeName; } set { typeName = value; } }
    public double currentvalue { get { return currentValue; } set { currentValue = value; } }
    public double defaultvalue { get { return defaultValue; } set { defaultValue = value; } }
    public double maxvalue { get { return maxValue; } set { maxValue = value; } }
    public double minvalue { get { return minValue; } set { minValue = value; } }
    public double maxalarmvalue { get { return maxAlarmValue; } set { maxAlarmValue = value; } }
    public double minalarmvalue { get { return minAlarmValue; } set { minAlarmValue = value; } }
    public double stepvalue { get { return stepValue; } set { stepValue = value; } }
    public int @decimal { get { return decimals; } set { decimals = value; } }
    public string tooltip { get { return tooltipText; } set { tooltipText = value; } }
    public string showname { get { return showName; } set { showName = value; } }
    public string Unit { get { return unitName; } set { unitName = value; } }
    public bool visible { get { return isVisible; } set { isVisible = value; } }
    public bool enable { get { return isEnabled; } set { isEnabled = value; } }
}

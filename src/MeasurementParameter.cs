/*
 * Holds one measurement setting as plain mutable data; each property reads and writes its backing
 * field directly with no checks, so nothing keeps the current value within min and max, the alarm
 * limits inside that range, or the step positive.
 */
using System;


internal sealed class MeasurementParameter
{

    private string textvalue;
    private int currentValue;
    private int defaultValue;
    private int maxValue;
    private int minValue;
    private int maxAlarmValue;
    private int minAlarmValue;
    private int stepValue;
    private string toolTipText;
    private string showName;
    private string unitText;
    private bool isVisible;
    private bool isEnabled;
    /// <summary>
    /// Kind is backed by textvalue, while the other properties differ from their fields only by
    /// case, such as currentvalue and currentValue.
    /// </summary>
    public String Kind { get => textvalue; set => textvalue = value; }
    public int currentvalue { get => currentValue; set => currentValue = value; }
    public int defaultvalue { get => defaultValue; set => defaultValue = value; }
    public int maxvalue { get => maxValue; set => maxValue = value; }
    public int minvalue { get => minValue; set => minValue = value; }
    public int maxalarmvalue { get => maxAlarmValue; set => maxAlarmValue = value; }
    public int minalarmvalue { get => minAlarmValue; set => minAlarmValue = value; }
    public int stepvalue { get => stepValue; set => stepValue = value; }
    public string tooltip { get => toolTipText; set => toolTipText = value; }
    public string showname { get => showName; set => showName = value; }
    public string Unit { get => unitText; set => unitText = value; }
    /// <summary>
    /// Both flags start as false, so a new instance is hidden and disabled until they are set.
    /// </summary>
    public bool visible { get => isVisible; set => isVisible = value; }
    public bool enable { get => isEnabled; set => isEnabled = value; }
}

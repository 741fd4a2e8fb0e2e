/*
 * Holds point settings as plain mutable objects: three analog classes with the same fourteen
 * members, and one enum class with integer values and two string lists. Every public property
 * reads and writes its own private field with no checks, conversions or events, so whatever a
 * caller sets is exactly what a later reader gets. No class here calls another or shares state,
 * and the order in which properties are set does not matter.
 */
using System.Collections.Generic;

/// <summary>
/// Nothing here ties the numbers together: a minimum above the maximum, a current value outside the
/// range, or a zero or negative step are all stored unchanged.
/// </summary>
internal sealed class AnalogPointConfig
{
    /// <summary>
    /// Until set, strings are null, doubles zero and bools false, since no constructor or
    /// initializer assigns them.
    /// </summary>
    private string dataType;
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
    private string unitName;
    private bool isVisible;
    private bool isEnabled;

    /// <summary>
    /// Public names are mostly lowercase and differ from the camelCase backing fields, so code that
    /// looks members up by name sees names such as maxvalue, not maxValue.
    /// </summary>
    public string DataType { get => dataType; set => dataType = value; }
    public double currentvalue { get => currentValue; set => currentValue = value; }
    public double defaultvalue { get => defaultValue; set => defaultValue = value; }
    public double maxvalue { get => maxValue; set => maxValue = value; }
    public double minvalue { get => minValue; set => minValue = value; }
    public double maxalarmvalue { get => maxAlarmValue; set => maxAlarmValue = value; }
    public double minalarmvalue { get => minAlarmValue; set => minAlarmValue = value; }
    public double stepvalue { get => stepValue; set => stepValue = value; }
    /// <summary>
    /// The @ lets the C# keyword decimal serve as the property name; its type is int, not decimal.
    /// </summary>
    public int @decimal { get => decimals; set => decimals = value; }
    public string tooltip { get => toolTip; set => toolTip = value; }
    public string showname { get => showName; set => showName = value; }
    public string Unit { get => unitName; set => unitName = value; }
    public bool visible { get => isVisible; set => isVisible = value; }
    public bool enable { get => isEnabled; set => isEnabled = value; }
}

/// <summary>
/// Same members, types and plain get and set behavior as AnalogPointConfig, but it is a separate
/// type with no conversion between the two, so a change to one class is not carried over to the
/// others.
/// </summary>
internal sealed class AnalogPointSpec
{
    private string dataType;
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
    private string unitName;
    private bool isVisible;
    private bool isEnabled;

    public string DataType { get => dataType; set => dataType = value; }
    public double currentvalue { get => currentValue; set => currentValue = value; }
    public double defaultvalue { get => defaultValue; set => defaultValue = value; }
    public double maxvalue { get => maxValue; set => maxValue = value; }
    public double minvalue { get => minValue; set => minValue = value; }
    public double maxalarmvalue { get => maxAlarmValue; set => maxAlarmValue = value; }
    public double minalarmvalue { get => minAlarmValue; set => minAlarmValue = value; }
    public double stepvalue { get => stepValue; set => stepValue = value; }
    public int @decimal { get => decimals; set => decimals = value; }
    public string tooltip { get => toolTip; set => toolTip = value; }
    public string showname { get => showName; set => showName = value; }
    public string Unit { get => unitName; set => unitName = value; }
    public bool visible { get => isVisible; set => isVisible = value; }
    public bool enable { get => isEnabled; set => isEnabled = value; }
}

/// <summary>
/// A third copy of the same fourteen members; nothing here links it to the other two classes, so
/// each must be edited on its own.
/// </summary>
internal sealed class AnalogPointOptions
{
    private string dataType;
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
    private string unitName;
    private bool isVisible;
    private bool isEnabled;

    public string DataType { get => dataType; set => dataType = value; }
    public double currentvalue { get => currentValue; set => currentValue = value; }
    public double defaultvalue { get => defaultValue; set => defaultValue = value; }
    public double maxvalue { get => maxValue; set => maxValue = value; }
    public double minvalue { get => minValue; set => minValue = value; }
    public double maxalarmvalue { get => maxAlarmValue; set => maxAlarmValue = value; }
    public double minalarmvalue { get => minAlarmValue; set => minAlarmValue = value; }
    public double stepvalue { get => stepValue; set => stepValue = value; }
    public int @decimal { get => decimals; set => decimals = value; }
    public string tooltip { get => toolTip; set => toolTip = value; }
    public string showname { get => showName; set => showName = value; }
    public string Unit { get => unitName; set => unitName = value; }
    public bool visible { get => isVisible; set => isVisible = value; }
    public bool enable { get => isEnabled; set => isEnabled = value; }
}

/// <summary>
/// Unlike the analog classes, the current and default values are ints, and there are no range,
/// alarm, step, decimals or unit members.
/// </summary>
internal sealed class EnumPointConfig
{
    private string dataType;
    private int currentValue;
    private int defaultValue;
    private string toolTip;
    private string showName;
    private bool isVisible;
    private bool isEnabled;
    /// <summary>
    /// Both lists start null and stay null until assigned; nothing checks that they have the same
    /// length or that the int values relate to them.
    /// </summary>
    private List<string> showList;
    private List<string> valueList;

    public string DataType { get => dataType; set => dataType = value; }
    public int currentvalue { get => currentValue; set => currentValue = value; }
    public int defaultvalue { get => defaultValue; set => defaultValue = value; }
    public string tooltip { get => toolTip; set => toolTip = value; }
    public string showname { get => showName; set => showName = value; }
    public bool visible { get => isVisible; set => isVisible = value; }
    public bool enable { get => isEnabled; set => isEnabled = value; }
    /// <summary>
    /// The setters keep the caller's list object rather than a copy, so later changes made through
    /// either reference are seen by both.
    /// </summary>
    public List<string> showlist { get => showList; set => showList = value; }
    public List<string> valuelist { get => valueList; set => valueList = value; }
}

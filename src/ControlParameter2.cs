/// <summary>
/// Deze class beschrijft de waarden van een instelbare parameter.
/// </summary>
internal sealed class ControlParameter2
{
    /* Fields */

    #region Fields

    private string kind, toolTip, showName, unit;
    private bool isVisible, isEnabled;
    /// <summary>
    /// The setters store values as given. Nothing keeps currentvalue between minvalue and maxvalue,
    /// or the alarm limits inside that range.
    /// </summary>
    private double currentValue, defaultValue, maxValue, minValue, maxAlarmValue, minAlarmValue, stepValue;
    private int decimals;

    #endregion

    /* Properties */

    #region Properties

    /// <summary>
    /// de type
    /// </summary>
    public string Kind { get { var fReturn = this; return fReturn.kind; } set { kind = value; } }

    /// <summary>
    /// de huidige waarde
    /// </summary>
    public double currentvalue { get { var fReturn = this; return fReturn.currentValue; } set { currentValue = value; } }

    /// <summary>
    /// de standaard waarde
    /// </summary>
    public double defaultvalue { get { var fReturn = this; return fReturn.defaultValue; } set { defaultValue = value; } }

    /// <summary>
    /// de maximale waarde
    /// </summary>
    public double maxvalue { get { var fReturn = this; return fReturn.maxValue; } set { maxValue = value; } }

    /// <summary>
    /// de minimale waarde
    /// </summary>
    public double minvalue { get { var fReturn = this; return fReturn.minValue; } set { minValue = value; } }

    /// <summary>
    /// de maximale alarm waarde
    /// </summary>
    public double maxalarmvalue { get { var fReturn = this; return fReturn.maxAlarmValue; } set { maxAlarmValue = value; } }

    /// <summary>
    /// de minimale alarm waarde
    /// </summary>
    public double minalarmvalue { get { var fReturn = this; return fReturn.minAlarmValue; } set { minAlarmValue = value; } }

    /// <summary>
    /// de stapgrootte
    /// </summary>
    public double stepvalue { get { var fReturn = this; return fReturn.stepValue; } set { stepValue = value; } }

    /// <summary>
    /// tot hoeveel decimalen zijn er
    /// </summary>
    public int @decimal { get { var fReturn = this; return fReturn.decimals; } set { decimals = value; } }

    /// <summary>
    /// de tooltip
    /// </summary>
    public string tooltip { get { var fReturn = this; return fReturn.toolTip; } set { toolTip = value; } }

    /// <summary>
    /// de showname
    /// </summary>
    public string showname { get { var fReturn = this; return fReturn.showName; } set { showName = value; } }

    /// <summary>
    /// de unit
    /// </summary>
    public string Unit { get { var fReturn = this; return fReturn.unit; } set { unit = value; } }

    /// <summary>
    /// is deze zichtbaar
    /// </summary>
    public bool visible
    {
        // visible and enable are separate flags. Both default to false, so a new instance is
        // hidden and not editable until they are set.
        get
        {
            var fReturn = this;
            return fReturn.isVisible;
        }

        set
        {
            isVisible = value;
        }
    }

    /// <summary>
    /// is deze aan te passen:
    /// </summary>
    public bool enable
    {
        // Does not depend on visible, so a hidden parameter can still be marked editable.
        get
        {
            var fReturn = this;
            return fReturn.isEnabled;
        }

        set
        {
            isEnabled = value;
        }
    }

    #endregion
}

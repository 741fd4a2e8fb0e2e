/*
 * Holds one configurable value as strings (its type, current value, default value, tooltip and
 * display name) plus visibility and enabled flags, exposed through plain properties that store and
 * return values unchanged.
 */
using System;

/// <summary>
/// No conversion or check against ValueType happens here. The string fields start as null and the
/// flags as false until a setter runs.
/// </summary>
internal sealed class ValueDescriptor2
{
    #region variables
    private String valueType;

    private String currentValue;

    private String defaultValue;

    private String toolTip;

    private String showName;
    
    private bool isVisible;

    private bool isEnabled;

    #endregion

    #region Getter and setter

    public String ValueType
    {
        set { this.valueType = value; }
        get { return this.valueType; }
    }
    public String currentvalue
    {
        set { this.currentValue = value; }
        get { return this.currentValue; }
    }
    public String defaultvalue
    {
        set { this.defaultValue = value; }
        get { return this.defaultValue; }
    }
    public String tooltip
    {
        set { this.toolTip = value; }
        get { return this.toolTip; }
    }
    public String showname
    {
        set { this.showName = value; }
        get { return this.showName; }
    }
    public bool visible
    {
        set { this.isVisible = value; }
        get { return this.isVisible; }
    }
    public bool enable
    {
        set { this.isEnabled = value; }
        get { return this.isEnabled; }
    }
    #endregion
}

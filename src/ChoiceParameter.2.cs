/*
 * Holds one choice-type setting as plain mutable state: a type string, current and default integer
 * values, tooltip, display name, visible and enabled flags, and two string lists. Every property
 * is a bare get/set over its field with no checks. Nothing here ties the integers to either list
 * or keeps the two lists the same length, so callers must keep them consistent.
 */
using System.Collections.Generic;

internal sealed class ChoiceParameter
{
    private string parameterType;
    private int currentValue;
    private int defaultValue;
    private string toolTip;
    private string showName;
    private bool isVisible;
    private bool isEnabled;
    /// <summary>
    /// Both lists and all strings start null, the ints start at 0 and the flags at false, because
    /// no constructor or initializer sets them.
    /// </summary>
    private System.Collections.Generic.List<string> showList;
    private System.Collections.Generic.List<string> valueList;
    public string ParameterType
    {
        get
        {
            return this.parameterType;
        }
        set
        {
            this.parameterType = value;
        }
    }
    public int currentvalue
    {
        get
        {
            return this.currentValue;
        }
        set
        {
            this.currentValue = value;
        }
    }
    public int defaultvalue
    {
        get
        {
            return this.defaultValue;
        }
        set
        {
            this.defaultValue = value;
        }
    }
    public string tooltip
    {
        get
        {
            return this.toolTip;
        }
        set
        {
            this.toolTip = value;
        }
    }
    public string showname
    {
        get
        {
            return this.showName;
        }
        set
        {
            this.showName = value;
        }
    }
    public bool visible
    {
        get
        {
            return this.isVisible;
        }
        set
        {
            this.isVisible = value;
        }
    }
    public bool enable
    {
        get
        {
            return this.isEnabled;
        }
        set
        {
            this.isEnabled = value;
        }
    }
    /// <summary>
    /// The getter hands out the stored list itself, so adding to or removing from it also changes
    /// this object's state.
    /// </summary>
    public System.Collections.Generic.List<string> showlist
    {
        get
        {
            return this.showList;
        }
        set
        {
            this.showList = value;
        }
    }
    public System.Collections.Generic.List<string> valuelist
    {
        get
        {
            return this.valueList;
        }
        set
        {
            this.valueList = value;
        }
    }
}

/*
 * Holds the data for one configurable display option: a type name, current and default integer
 * values, tooltip and display texts, visibility and enabled flags, and two string lists. It is a
 * plain bag of read-write properties with no checks, so any value is accepted and fields that were
 * never set stay null, zero or false.
 */
using System.Collections.Generic;

internal sealed class DisplayOption
{
    private string typeName;
    private int currentValue;
    private int defaultValue;
    private string tooltipText;
    private string showName;
    private bool isVisible;
    private bool isEnabled;
    private List<string> showItems;
    private List<string> valueItems;

    public string type
    {
        get
        {
            return this.typeName;
        }
        set
        {
            this.typeName = value;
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
            return this.tooltipText;
        }
        set
        {
            this.tooltipText = value;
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
    /// The getters return the stored lists themselves, so a caller's edits change this option;
    /// nothing keeps showlist and valuelist the same length.
    /// </summary>
    public List<string> showlist
    {
        get
        {
            return this.showItems;
        }
        set
        {
            this.showItems = value;
        }
    }

    public List<string> valuelist
    {
        get
        {
            return this.valueItems;
        }
        set
        {
            this.valueItems = value;
        }
    }
}

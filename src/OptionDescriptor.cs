/*
 * Holds the data for one option. This covers a type name, a current and a default integer value,
 * the texts a user sees, flags for visibility and enabled state, and two string lists. Each public
 * property reads and writes its private field directly. No setter checks its value, so keeping the
 * current value valid or keeping the two lists in step is up to the code that fills and reads this
 * object.
 */
using System.Collections.Generic;

internal sealed class OptionDescriptor
{
    private string typeName;

    private int currentValue;

    private int defaultValue;

    private string toolTip;

    private string showName;

    private bool isVisible;

    private bool isEnabled;

    private List<string> showList;

    private List<string> valueList;

    public string TypeName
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

    public List<string> showlist
    {
        get
        {
            return this.showList;
        }
        // The list passed in is stored itself, not copied, so later changes the caller makes to it
        // show through this getter; null is accepted.
        set
        {
            this.showList = value;
        }
    }

    public List<string> valuelist
    {
        get
        {
            return this.valueList;
        }
        // Stored by reference in the same way as showlist; this class does not check that both
        // lists have the same length.
        set
        {
            this.valueList = value;
        }
    }
}

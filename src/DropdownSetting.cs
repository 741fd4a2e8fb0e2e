/*
 * Holds the data for one dropdown option as plain get/set properties over private fields. It has
 * no validation, events or logic of its own.
 */
using System.Collections.Generic;

internal sealed class DropdownSetting
{
    private string _type;
    private int _currentValue;
    private int _defaultValue;
    private string _tooltip;
    private string _showName;
    private bool _visible;
    private bool _enable;
    /// <summary>
    /// showlist and valuelist are separate lists, and nothing here keeps their lengths equal or
    /// pairs their entries.
    /// </summary>
    private List<string> _showList;
    private List<string> _valueList;

    public string Type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

    /// <summary>
    /// Any int is accepted, with no check against either list's count or against defaultvalue.
    /// </summary>
    public int currentvalue
    {
        get
        {
            return _currentValue;
        }
        set
        {
            _currentValue = value;
        }
    }

    public int defaultvalue
    {
        get
        {
            return _defaultValue;
        }
        set
        {
            _defaultValue = value;
        }
    }

    public string tooltip
    {
        get
        {
            return _tooltip;
        }
        set
        {
            _tooltip = value;
        }
    }

    public string showname
    {
        get
        {
            return _showName;
        }
        set
        {
            _showName = value;
        }
    }

    public bool visible
    {
        get
        {
            return _visible;
        }
        set
        {
            _visible = value;
        }
    }

    public bool enable
    {
        get
        {
            return _enable;
        }
        set
        {
            _enable = value;
        }
    }

    /// <summary>
    /// The setter keeps the caller's list reference rather than a copy, so later changes to that
    /// list show through this property.
    /// </summary>
    public List<string> showlist
    {
        get
        {
            return _showList;
        }
        set
        {
            _showList = value;
        }
    }

    /// <summary>
    /// Like showlist, this stores the given reference, and null is accepted.
    /// </summary>
    public List<string> valuelist
    {
        get
        {
            return _valueList;
        }
        set
        {
            _valueList = value;
        }
    }
}

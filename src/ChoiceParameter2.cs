/*
 * Holds an integer-valued choice setting as plain data: its current and default values, a display
 * name, a tooltip, visibility and enable flags, and two object lists named showlist and valuelist.
 * Every setter stores the incoming value unchanged.
 */
using System.Collections.Generic;

internal sealed class ChoiceParameter2
{
    private string _type;
    public string ChoiceKind
    {
        get { return _type; }
        set
        {
            _type = value;
        }
    }
    /// <summary>
    /// Nothing ties currentvalue to defaultvalue or to the length of either list, so any int is
    /// kept as given, including negatives.
    /// </summary>
    private int _currentvalue;
    public int currentvalue
    {
        get { return _currentvalue; }
        set
        {
            _currentvalue = value;
        }
    }
    private int _defaultvalue;
    public int defaultvalue
    {
        get { return _defaultvalue; }
        set
        {
            _defaultvalue = value;
        }
    }
    private string _tooltip;
    public string tooltip
    {
        get { return _tooltip; }
        set
        {
            _tooltip = value;
        }
    }
    private string _showname;
    public string showname
    {
        get { return _showname; }
        set
        {
            _showname = value;
        }
    }
    private bool _visible;
    public bool visible
    {
        get { return _visible; }
        set
        {
            _visible = value;
        }
    }
    private bool _enable;
    public bool enable
    {
        get { return _enable; }
        set
        {
            _enable = value;
        }
    }

    /// <summary>
    /// These setters store the list reference as assigned, and both lists are null until set.
    /// Nothing keeps the two lists the same length.
    /// </summary>
    private List<object> _showlist;
    public List<object> showlist { get { return _showlist; } set { _showlist = value; } }

    private List<object> _valuelist;
    public List<object> valuelist { get { return _valuelist; } set { _valuelist = value; } }
}

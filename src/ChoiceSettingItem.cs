/*
 * Holds one choice-style setting as plain mutable state: an integer current and default value,
 * tooltip and display name, visible and enable flags, and two object lists exposed as showlist and
 * valuelist. Each property stores or returns its field directly, with no checks.
 */
using System.Collections.Generic;

internal sealed class ChoiceSettingItem
{
    private string atype;
    private int acurval;
    private int adefval;
    private string atooltip;
    private string ashowname;
    private bool avisible;
    private bool aenable;
    private List<object> ashowtable;
    private List<object> avaluetable;
    
    public string TypeName
    {
        get { return atype; }
        set { atype = value; }
    }

    /// <summary>
    /// currentvalue is a bare int with no range check, and nothing here ties it to a position in
    /// either list.
    /// </summary>
    public int currentvalue
    {
        get { return acurval; }
        set { acurval = value; }
    }

    public int defaultvalue
    {
        get { return adefval; }
        set { adefval = value; }
    }

    public string tooltip
    {
        get { return atooltip; }
        set { atooltip = value; }
    }

    public string showname
    {
        get { return ashowname; }
        set { ashowname = value; }
    }
    
    public bool visible
    {
        get { return avisible; }
        set { avisible = value; }
    }

    public bool enable
    {
        get { return aenable; }
        set { aenable = value; }
    }

    /// <summary>
    /// The setter keeps the caller's list reference, so later edits to that list show through
    /// showlist; null is accepted.
    /// </summary>
    public List<object> showlist
    {
        get { return ashowtable; }
        set { ashowtable = value; }
    }

    public List<object> valuelist
    {
        get { return avaluetable; }
        set { avaluetable = value; }
    }

}

/// <summary>
/// Holds the state of one tool setting: a kind, current and default integer values, a tooltip, a
/// display name, visibility and enabled flags, and two object lists. Each property only reads or
/// writes its backing field, with no validation and no change notification, so callers must keep
/// related values consistent.
/// </summary>
internal sealed class ToolItem
{

    private string kind;

    /// <summary>
    /// Both integers start at 0, and nothing sets one from the other.
    /// </summary>
    private int currentValue;

    private int defaultValue;

    private string toolTip;

    private string showName;

    /// <summary>
    /// Both flags start false until a caller sets them.
    /// </summary>
    private bool isVisible;

    private bool isEnabled;

    /// <summary>
    /// Both lists start null, and the setters store the caller's list reference without copying it,
    /// so later edits to that list show through here.
    /// </summary>
    private System.Collections.Generic.List<object> showList;

    private System.Collections.Generic.List<object> valueList;

    public string Kind
    {
        get
        {
            return kind;
        }
        set
        {
            kind = value;
        }
    }

    public int currentvalue
    {
        get
        {
            return currentValue;
        }
        set
        {
            currentValue = value;
        }
    }

    public int defaultvalue
    {
        get
        {
            return defaultValue;
        }
        set
        {
            defaultValue = value;
        }
    }

    public string tooltip
    {
        get
        {
            return toolTip;
        }
        set
        {
            toolTip = value;
        }
    }

    public string showname
    {
        get
        {
            return showName;
        }
        set
        {
            showName = value;
        }
    }

    public bool visible
    {
        get
        {
            return isVisible;
        }
        set
        {
            isVisible = value;
        }
    }

    public bool enable
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }

    public System.Collections.Generic.List<object> showlist
    {
        get
        {
            return showList;
        }
        set
        {
            showList = value;
        }
    }

    public System.Collections.Generic.List<object> valuelist
    {
        get
        {
            return valueList;
        }
        set
        {
            valueList = value;
        }
    }
}

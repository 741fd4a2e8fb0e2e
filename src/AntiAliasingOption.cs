/// <summary>
/// Holds one option's display and state data: a current value that starts false, a default value
/// that starts true, an item type that starts as "Results:", an empty tooltip and display name, and
/// visible and enabled switches that start true. Each property reads or writes its backing field
/// directly, with no checks or change notification.
/// </summary>
sealed class AntiAliasingOption
{
    string itemType = "Results:";
    bool currentValue = false;
    bool defaultValue = true;
    string toolTip = string.Empty;
    string showName = string.Empty;
    bool isVisible = true;
    bool isEnabled = true;


    public string ItemType
    {
        get { return itemType; }
        set { itemType = value; }
    }

    public bool currentvalue
    {
        get { return currentValue; }
        set { currentValue = value; }
    }

    public bool defaultvalue
    {
        get { return defaultValue; }
        set { defaultValue = value; }
    }

    public string tooltip
    {
        get { return toolTip; }
        set { toolTip = value; }
    }

    public string showname
    {
        get { return showName; }
        set { showName = value; }
    }

    public bool visible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    public bool enable
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }
}


/// <summary>
/// bool valued setting data type
/// </summary>
internal sealed class ToggleParameter
{
    /// <summary>
    /// Kind, tooltip and showname return null until they are assigned.
    /// </summary>
    string _type = null;
    /// <summary>
    /// currentvalue and defaultvalue are stored separately, and nothing in this class copies one
    /// into the other.
    /// </summary>
    bool _currentvalue;

    bool _defaultvalue;

    string _tooltip = null;

    string _showname = null;

    /// <summary>
    /// visible and enable start false, the bool default, until assigned.
    /// </summary>
    bool _visible;
    bool _enable;

    public string Kind
    {
        get { return _type; }
        set { _type = value; }
    }

    public bool currentvalue
    {
        get { return _currentvalue; }
        set { _currentvalue = value; }
    }
    public bool defaultvalue
    {
        get { return _defaultvalue; }
        set { _defaultvalue = value; }
    }


    public string tooltip
    {
        get { return _tooltip; }
        set { _tooltip = value; }
    }

    public string showname
    {
        get { return _showname; }
        set { _showname = value; }
    }



    public bool visible
    {
        get { return _visible; }
        set { _visible = value; }
    }

    public bool enable
    {
        get { return _enable; }
        set { _enable = value; }
    }
}

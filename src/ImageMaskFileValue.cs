/// <summary>
/// Plain holder for one setting: type name, current and default value, tooltip, display name,
/// visibility and enabled state. Setters do no validation and raise no notification.
/// </summary>
internal sealed class ImageMaskFileValue
{
    string m_type;
    string m_currentvalue;
    string m_defaultvalue;
    string m_tooltip;
    string m_showname;
    bool m_visible;
    bool m_enable;

    public string TypeName
    {
        get { return m_type; }
        set { m_type = value; }
    }

    public string currentvalue
    {
        get { return m_currentvalue; }
        set { m_currentvalue = value; }
    }

    public string defaultvalue
    {
        get { return m_defaultvalue; }
        set { m_defaultvalue = value; }
    }

    public string tooltip
    {
        get { return m_tooltip; }
        set { m_tooltip = value; }
    }
    public string showname
    {
        get { return m_showname; }
        set { m_showname = value; }
    }

    public bool visible
    {
        get { return m_visible; }
        set { m_visible = value; }
    }

    public bool enable
    {
        get { return m_enable; }
        set { m_enable = value; }
    }
}

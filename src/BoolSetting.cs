/*
 * Holds one boolean setting as read from JSON: its current and default values, display text and
 * visible/enable flags, each a plain get/set pair over a private field with no validation.
 */
using System.Text.Json.Serialization;

internal sealed class BoolSetting
{
    private string mtype;
    /// <summary>
    /// Mapped explicitly to the lowercase "type" key; the other properties already carry their JSON
    /// key names, so default matching binds them.
    /// </summary>
    [JsonPropertyName("type")]
    public string Type
    {
        get { return mtype; }
        set { mtype = value; }
    }

    private bool mcurrentvalue;
    public bool currentvalue
    {
        get { return mcurrentvalue; }
        set { mcurrentvalue = value; }
    }

    private bool mdefaultvalue;
    public bool defaultvalue
    {
        get { return mdefaultvalue; }
        set { mdefaultvalue = value; }
    }

    private string mtooltip;
    public string tooltip
    {
        get { return mtooltip; }
        set { mtooltip = value; }
    }

    private string mshowname;
    public string showname
    {
        get { return mshowname; }
        set { mshowname = value; }
    }

    private bool mvisible;
    public bool visible
    {
        get { return mvisible; }
        set { mvisible = value; }
    }

    private bool menable;
    public bool enable
    {
        get { return menable; }
        set { menable = value; }
    }
}

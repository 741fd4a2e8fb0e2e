/*
 * Holds one integer setting as read from JSON: current and default values, range, alarm bounds,
 * step, unit, display text and visible/enable flags, each a get/set pair over a private field.
 * Nothing here clamps currentvalue to the range or alarm bounds; they are carried as data.
 */
using System.Text.Json.Serialization;

internal sealed class NumericSetting2
{
    private string mtype;
    /// <summary>
    /// Explicit names bind the lowercase "type" and "unit" keys to these PascalCase properties; the
    /// rest match their keys as written.
    /// </summary>
    [JsonPropertyName("type")]
    public string Type
    {
        get { return mtype; }
        set { mtype = value; }
    }

    /// <summary>
    /// System.Text.Json rejects a fractional JSON number for an int property with a JsonException,
    /// so these fields accept whole numbers only.
    /// </summary>
    private int mcurrentvalue;
    public int currentvalue
    {
        get { return mcurrentvalue; }
        set { mcurrentvalue = value; }
    }

    private int mdefaultvalue;
    public int defaultvalue
    {
        get { return mdefaultvalue; }
        set { mdefaultvalue = value; }
    }

    private int mmaxvalue;
    public int maxvalue
    {
        get { return mmaxvalue; }
        set { mmaxvalue = value; }
    }

    private int mminvalue;
    public int minvalue
    {
        get { return mminvalue; }
        set { mminvalue = value; }
    }

    private int mmaxalarmvalue;
    public int maxalarmvalue
    {
        get { return mmaxalarmvalue; }
        set { mmaxalarmvalue = value; }
    }

    private int mminalarmvalue;
    public int minalarmvalue
    {
        get { return mminalarmvalue; }
        set { mminalarmvalue = value; }
    }

    private int mstepvalue;
    public int stepvalue
    {
        get { return mstepvalue; }
        set { mstepvalue = value; }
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

    private string munit;
    [JsonPropertyName("unit")]
    public string Unit
    {
        get { return munit; }
        set { munit = value; }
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

/*
 * Describes one numeric setting: type and unit strings, current and default values, a min and max
 * range, a separate min and max alarm range, a step size, a decimal-place count, a tooltip, a
 * display name, and visible and enabled flags. Each property passes straight through to its
 * backing field. The class itself does not enforce any relation between the values, such as
 * currentvalue lying within the range or matching stepvalue.
 */
using System;

sealed class ValueSetting
{
    private string type_;

    public string Type
    {
        get { return type_; }
        set { type_ = value; }
    }

    private double currentvalue_;

    public double currentvalue
    {
        get { return currentvalue_; }
        set { currentvalue_ = value; }
    }

    private double defaultvalue_;

    public double defaultvalue
    {
        get { return defaultvalue_; }
        set { defaultvalue_ = value; }
    }

    private double maxvalue_;

    public double maxvalue
    {
        get { return maxvalue_; }
        set { maxvalue_ = value; }
    }

    private double minvalue_;

    public double minvalue
    {
        get { return minvalue_; }
        set { minvalue_ = value; }
    }

    private double maxalarmvalue_;

    public double maxalarmvalue
    {
        get { return maxalarmvalue_; }
        set { maxalarmvalue_ = value; }
    }

    private double minalarmvalue_;

    public double minalarmvalue
    {
        get { return minalarmvalue_; }
        set { minalarmvalue_ = value; }
    }

    private double stepvalue_;

    public double stepvalue
    {
        get { return stepvalue_; }
        set { stepvalue_ = value; }
    }

    private int decimal_;

    /// <summary>
    /// The @ prefix is needed because decimal is a C# keyword. The value is an int count, not the
    /// decimal type.
    /// </summary>
    public int @decimal
    {
        get { return decimal_; }
        set { decimal_ = value; }
    }

    private string tooltip_;

    public string tooltip
    {
        get { return tooltip_; }
        set { tooltip_ = value; }
    }

    private string showname_;

    public string showname
    {
        get { return showname_; }
        set { showname_ = value; }
    }

    private string unit_;

    public string Unit
    {
        get { return unit_; }
        set { unit_ = value; }
    }

    private bool visible_;

    public bool visible
    {
        get { return visible_; }
        set { visible_ = value; }
    }

    private bool enable_;

    public bool enable
    {
        get { return enable_; }
        set { enable_ = value; }
    }
}

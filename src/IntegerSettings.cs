/*
 * Holds the description of one integer setting as plain get/set properties: current and default
 * value, limits, alarm limits, step, display texts and the visible and enabled flags.
 */
using SkiaSharp;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime;
using System.Diagnostics.Eventing.Reader;
using System.Resources;
/// <summary>
/// Setters store values exactly as given, with no range or order checks, so any relation between
/// the limits, the alarm limits, the step and currentvalue depends on the code that fills them.
/// </summary>
class IntegerSettings
{
    /// <summary>
    /// Until set, the numbers read 0, the strings null and both flags false, so a new instance is
    /// hidden and disabled.
    /// </summary>
    private string _msgtype;
    private int _currentvalue;
    private int _defaultvalue;
    private int _maxvalue;
    private int _minvalue;
    private int _maxalarmvalue;
    private int _minalarmvalue;
    private int _stepvalue;
    private string _tooltip;
    private string _showname;
    private string _unit;
    private bool _visible;
    private bool _enable;
    /// <summary>
    /// The public name is type, but the backing field is _msgtype.
    /// </summary>
    public string type
    {
        get { return _msgtype; }
        set { _msgtype = value; }
    }

    public int currentvalue
    {
        get { return _currentvalue; }
        set { _currentvalue = value; }
    }

    public int defaultvalue
    {
        get { return _defaultvalue; }
        set { _defaultvalue = value; }
    }
    public int maxvalue
    {
        get { return _maxvalue; }
        set { _maxvalue = value; }
    }
    public int minvalue
    {
        get { return _minvalue; }
        set { _minvalue = value; }
    }

    public int maxalarmvalue
    {
        get { return _maxalarmvalue; }
        set { _maxalarmvalue = value; }
    }

    public int minalarmvalue
    {
        get { return _minalarmvalue; }
        set { _minalarmvalue = value; }
    }

    public int stepvalue
    {
        get { return _stepvalue; }
        set { _stepvalue = value; }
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

    public string unit
    {
        get { return _unit; }
        set { _unit = value; }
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

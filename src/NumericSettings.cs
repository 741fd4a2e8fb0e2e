/*
 * Holds the description of one floating-point setting as plain get/set properties, like the
 * integer variant but with double values and a count of decimal places.
 */
using SkiaSharp;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime;
using System.Diagnostics.Eventing.Reader;
using System.Resources;
class NumericSettings
{
    private string _msgtype;
    /// <summary>
    /// Until set, each double reads 0.0, so a fresh instance has minimum, maximum and step all at
    /// zero.
    /// </summary>
    private double _currentvalue;
    private double _defaultvalue;
    private double _maxvalue;
    private double _minvalue;
    private double _maxalarmvalue;
    private double _minalarmvalue;
    private double _stepvalue;
    private int _decimal;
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

    public double currentvalue
    {
        get { return _currentvalue; }
        set { _currentvalue = value; }
    }

    public double defaultvalue
    {
        get { return _defaultvalue; }
        set { _defaultvalue = value; }
    }
    public double maxvalue
    {
        get { return _maxvalue; }
        set { _maxvalue = value; }
    }
    public double minvalue
    {
        get { return _minvalue; }
        set { _minvalue = value; }
    }
    public double maxalarmvalue
    {
        get { return _maxalarmvalue; }
        set { _maxalarmvalue = value; }
    }
    public double minalarmvalue
    {
        get { return _minalarmvalue; }
        set { _minalarmvalue = value; }
    }
    public double stepvalue
    {
        get { return _stepvalue; }
        set { _stepvalue = value; }
    }
    public int @decimal
    {
        get { return _decimal; }
        set { _decimal = value; }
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

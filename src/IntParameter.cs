/*
 * Describes one integer-valued setting with current, default, range, alarm and step values plus
 * display text, unit and visible/enable flags. Every property is a bare get/set over a private
 * field with no validation, clamping or ordering check, and unlike DoubleParameter it has no
 * @decimal member.
 */
using System;

/// <summary>
/// Without a constructor, strings begin null, integers 0 and flags false until assigned.
/// </summary>
internal sealed class IntParameter
{
    private string _type;

    private int _currentValue;

    private int _defaultValue;

    private int _maxValue;

    private int _minValue;

    /// <summary>
    /// The alarm bounds are plain stored values, never compared with minvalue, maxvalue or
    /// currentvalue here.
    /// </summary>
    private int _maxAlarmValue;

    private int _minAlarmValue;

    /// <summary>
    /// The step is an int; currentvalue is not forced onto any multiple of it.
    /// </summary>
    private int _stepValue;

    private string _tooltip;

    private string _showName;

    private string _unit;

    private bool _visible;

    private bool _enable;

    public string Type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

    /// <summary>
    /// Any int is accepted, including one outside minvalue..maxvalue.
    /// </summary>
    public int currentvalue
    {
        get
        {
            return _currentValue;
        }
        set
        {
            _currentValue = value;
        }
    }

    public int defaultvalue
    {
        get
        {
            return _defaultValue;
        }
        set
        {
            _defaultValue = value;
        }
    }

    public int maxvalue
    {
        get
        {
            return _maxValue;
        }
        set
        {
            _maxValue = value;
        }
    }

    public int minvalue
    {
        get
        {
            return _minValue;
        }
        set
        {
            _minValue = value;
        }
    }

    public int maxalarmvalue
    {
        get
        {
            return _maxAlarmValue;
        }
        set
        {
            _maxAlarmValue = value;
        }
    }

    public int minalarmvalue
    {
        get
        {
            return _minAlarmValue;
        }
        set
        {
            _minAlarmValue = value;
        }
    }

    public int stepvalue
    {
        get
        {
            return _stepValue;
        }
        set
        {
            _stepValue = value;
        }
    }

    public string tooltip
    {
        get
        {
            return _tooltip;
        }
        set
        {
            _tooltip = value;
        }
    }

    public string showname
    {
        get
        {
            return _showName;
        }
        set
        {
            _showName = value;
        }
    }

    public string Unit
    {
        get
        {
            return _unit;
        }
        set
        {
            _unit = value;
        }
    }

    /// <summary>
    /// Visible and enable are stored separately; neither setter touches the other.
    /// </summary>
    public bool visible
    {
        get
        {
            return _visible;
        }
        set
        {
            _visible = value;
        }
    }

    public bool enable
    {
        get
        {
            return _enable;
        }
        set
        {
            _enable = value;
        }
    }
}

/*
 * Holds the settings of a choice control: kind, tooltip, display name, visible and enabled flags,
 * and two object lists, one of shown entries and one of values, with currentvalue and defaultvalue
 * as indices into them. Every property is a plain get and set over its backing field, so no range,
 * null or length check happens here.
 */
using System.Collections.Generic;

/// <summary>
/// 自定义数字输入框控件类数据(ComboBox,CupLevel),取ShowList中item值的索引.
/// </summary>
internal sealed class ChoiceParameter
{
    private string _kind;
    /// <summary>
    /// Stored as given; nothing here keeps it within the bounds of showlist or valuelist, so an
    /// index of 5 with three entries is accepted.
    /// </summary>
    private int _currentValue;
    private int _defaultValue;
    private string _tooltip;
    private string _showName;
    private bool _visible;
    private bool _enable;
    /// <summary>
    /// Set separately from valuelist; no code here keeps the two lists the same length or aligned
    /// by index.
    /// </summary>
    private List<object> _showList;
    private List<object> _valueList;

    /// <summary>
    /// 控件类型.
    /// </summary>
    public string Kind
    {
        get
        {
            return _kind;
        }
        set
        {
            _kind = value;
        }
    }

    /// <summary>
    /// 控件显示值索引.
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

    /// <summary>
    /// 控件默认索引值.
    /// </summary>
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

    /// <summary>
    /// 控件提示文本.
    /// </summary>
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

    /// <summary>
    /// 控件界面显示名称.
    /// </summary>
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

    /// <summary>
    /// 控件是否显示.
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

    /// <summary>
    /// 控件是否可修改.
    /// </summary>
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

    /// <summary>
    /// 控件显示列表.
    /// </summary>
    public List<object> showlist
    {
        get
        {
            // Returns the stored list itself, so adding to the result changes this object's list.
            return _showList;
        }
        set
        {
            _showList = value;
        }
    }

    /// <summary>
    /// 控件值列表.
    /// </summary>
    public List<object> valuelist
    {
        get
        {
            return _valueList;
        }
        set
        {
            _valueList = value;
        }
    }
}

using FCore.pelleria;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Plain settings record; every field starts at its type's default, so both lists stay null until
/// assigned.
/// </summary>
internal sealed class OptionItem
{
    private string _type;

    private int _currentvalue;

    private int _defaultvalue;

    private string _tooltip;

    private string _showname;

    private bool _visible;

    private bool _enable;

    private List<object> _showlist;

    private List<object> _valuelist;

    public string type { get => _type; set => _type = value; }

    public int currentvalue { get => _currentvalue; set => _currentvalue = value; }

    public int defaultvalue { get => _defaultvalue; set => _defaultvalue = value; }

    public string tooltip { get => _tooltip; set => _tooltip = value; }

    public string showname { get => _showname; set => _showname = value; }

    public bool visible { get => _visible; set => _visible = value; }

    public bool enable { get => _enable; set => _enable = value; }

    public List<object> showlist { get => _showlist; set => _showlist = value; }

    public List<object> valuelist { get => _valuelist; set => _valuelist = value; }
}

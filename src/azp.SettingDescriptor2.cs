using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Key = FCore.fservices.KeyService.FKey;

internal sealed class SettingDescriptor2
{
    private string _type; //类型
    private int _currentvalue; //当前值
    private int _defaultvalue; //默认值
    private string _tooltip;
    private string _showname;
    private bool _vitsible; //可见
    private bool _enable; //可用
    private List<string> _showlist;
    private List<string> _valuelist;
    public string Kind { get => _type; set => _type = value; }
    public int currentvalue { get => _currentvalue; set => _currentvalue = value; }
    public int defaultvalue { get => _defaultvalue; set => _defaultvalue = value; }
    public string tooltip { get => _tooltip; set => _tooltip = value; }
    public string showname { get => _showname; set => _showname = value; }
    public bool visible { get => _vitsible; set => _vitsible = value; }
    public bool enable { get => _enable; set => _enable = value; }
    public List<string> showlist { get => _showlist; set => _showlist = value; }
    public List<string> valuelist { get => _valuelist; set => _valuelist = value; }
}

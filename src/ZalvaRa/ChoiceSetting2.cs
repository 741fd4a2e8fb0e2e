/*
 * Holds one choice-style setting: a kind, current and default integer values, a tooltip, a display
 * name, visible and enabled flags, and two lists of display items and matching values. Each
 * property reads and writes its own backing field with no checks, so null lists or mismatched list
 * lengths are accepted. A small static helper also turns a DateTime into whole seconds since
 * 1970-01-01.
 */
using System;

namespace ZalvaRa;

internal sealed class ChoiceSetting2
{
    private string kind; //类型
    private int currentValue; //当前值
    private int defaultValue; //默认值
    private string toolTip; //解释的字符串
    private string showName; // 显示的字符串
    private bool isVisible;  //visible;
    private bool isEnabled;  //enable;
    private System.Collections.Generic.List<object> showItems;   //定义一些可以下拉选择的项目。
    private System.Collections.Generic.List<object> valueItems; //与showlist一一对应。
    public string Kind
    {
        get => kind;
        set => this.kind = value;
    }
    public int currentvalue
    {
        get => currentValue;
        set => this.currentValue = value;
    }
    public int defaultvalue
    {
        get => defaultValue;
        set => this.defaultValue = value;
    }
    public string tooltip
    {
        get => toolTip;
        set => this.toolTip = value;
    }
    public string showname
    {
        get => showName;
        set => this.showName = value;
    }
    public bool visible
    {
        get => isVisible;
        set => this.isVisible = value;
    }
    public bool enable
    {
        get => isEnabled;
        set => this.isEnabled = value;
    }
    public System.Collections.Generic.List<object> showlist
    {
        get => showItems;
        set => this.showItems = value;
    }
    public System.Collections.Generic.List<object> valuelist
    {
        get => valueItems;
        set => this.valueItems = value;
    }
}
internal static class UnixTime
{
    public static int ToUnixSeconds(DateTime time)
    {
        // The epoch has an unspecified kind, and DateTime subtraction ignores kind, so a local
        // time is not converted to UTC first.
        DateTime startTime = new(1970, 1, 1);
        // The cast truncates toward zero. For example, 1970-01-02 00:00:01.9 gives 86401, and a
        // date before 1970 gives a negative value.
        return (int)(time - startTime).TotalSeconds;
    }
}

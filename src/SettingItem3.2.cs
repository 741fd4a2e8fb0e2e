/*
 * Holds one setting's type, current and default values, display text and flags, along with lists
 * of shown entries and values.
 */
using System.Collections.Generic;

internal sealed class SettingItem3
{
    public string ItemType { get; set; }
    public int currentvalue { get; set; }
    public int defaultvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
    public List<string> showlist { get; set; }
    public List<string> valuelist { get; set; }
}

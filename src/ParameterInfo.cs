/*
 * Holds one parameter's integer current and default values, its display name, tooltip, visible and
 * enable flags, and two string lists, showlist and valuelist.
 */
using System.Collections.Generic;

internal sealed class ParameterInfo
{
    public string ValueType { get; set; }
    public int currentvalue { get; set; }
    public int defaultvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
    public List<string> showlist { get; set; }
    public List<string> valuelist { get; set; }
}

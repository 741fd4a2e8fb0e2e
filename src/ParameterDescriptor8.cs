/*
 * Plain data holder for one integer parameter: type text, current and default values, tooltip,
 * display name, visibility and enable flags, and two object lists.
 */
using System.Collections.Generic;

internal sealed class ParameterDescriptor8
{
    public string Type { get; set; }

    public int currentvalue { get; set; }

    public int defaultvalue { get; set; }

    public string tooltip { get; set; }

    public string showname { get; set; }

    public bool visible { get; set; }

    public bool enable { get; set; }

    public List<object> showlist { get; set; }

    public List<object> valuelist { get; set; }
}

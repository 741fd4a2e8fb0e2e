/*
 * Holds one choice-type setting as a plain property bag: int current and default values, two
 * string lists, display text and visibility flags.
 */
using System.Collections.Generic;

internal sealed class ChoiceSetting2
{
    #region - Properties -
    public string Type { get; set; }
    /// <summary>
    /// Both values are plain ints; nothing here ties them to an entry in either list.
    /// </summary>
    public int currentvalue { get; set; }
    public int defaultvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
    public List<string> showlist { get; set; }
    public List<string> valuelist { get; set; }
    #endregion
}

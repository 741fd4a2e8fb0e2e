/*
 * Holds the settings of one text parameter: current and default strings, tooltip, display name,
 * and visible and enabled flags, with each property passing straight through to its field without
 * checks.
 */
using System.Xml.Serialization;


internal sealed class TextParameter
{
    private string dataType;
    private string currentValue;
    private string defaultValue;
    private string toolTip;
    private string showName;
    private bool isVisible;
    private bool isEnabled;
    public string DataType { get { return dataType; } set { dataType = value; } }
    /// <summary>
    /// No length or content rule applies, and null is stored as given.
    /// </summary>
    public string currentvalue { get { return currentValue; } set { currentValue = value; } }
    public string defaultvalue { get { return defaultValue; } set { defaultValue = value; } }
    public string tooltip { get { return toolTip; } set { toolTip = value; } }
    public string showname { get { return showName; } set { showName = value; } }
    public bool visible { get { return isVisible; } set { isVisible = value; } }
    public bool enable { get { return isEnabled; } set { isEnabled = value; } }
}

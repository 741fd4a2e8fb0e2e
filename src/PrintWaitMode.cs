/*
 * JSON-bound description of a parameter: its type, current and default values, tooltip, display
 * name, visibility, enabled state, and two string lists. Only the type is mapped by attribute to
 * "type".
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

internal sealed class PrintWaitMode {

    private string parameterType;
    private int currentValue;
    private int defaultValue;
    private string toolTip;
    private string showName;
    private bool isVisible;
    private bool isEnabled;
    private List<string> showList;
    private List<string> valueList;
    [JsonPropertyName("type")]
    public string ParameterType { get => parameterType; set => parameterType = value; }
    /// <summary>
    /// With default System.Text.Json settings, these lowercase property names match the JSON keys
    /// exactly, since matching is case-sensitive unless configured otherwise.
    /// </summary>
    public int currentvalue { get => currentValue; set => currentValue = value; }
    public int defaultvalue { get => defaultValue; set => defaultValue = value; }
    public string tooltip { get => toolTip; set => toolTip = value; }
    public string showname { get => showName; set => showName = value; }
    public bool visible { get => isVisible; set => isVisible = value; }
    public bool enable { get => isEnabled; set => isEnabled = value; }
    public List<string> showlist { get => showList; set => showList = value; }
    public List<string> valuelist { get => valueList; set => valueList = value; }
}

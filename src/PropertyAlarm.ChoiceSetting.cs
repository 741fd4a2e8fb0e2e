using System.Collections.Generic;
using System.Text.Json.Serialization;

/// <summary>
/// Holds untyped parallel lists: showlist supplies the labels and valuelist the matching values,
/// with currentvalue an int.
/// </summary>
internal sealed class ChoiceSetting
{
    [JsonPropertyName("type")]
    public string TypeName { get; set; }
    public int currentvalue { get; set; }
    public int defaultvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
    public List<object> showlist { get; set; }
    public List<object> valuelist { get; set; }
}

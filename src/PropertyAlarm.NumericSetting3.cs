using System.Collections.Generic;
using System.Text.Json.Serialization;

/// <summary>
/// The alarm bounds are stored next to the hard min and max limits, with decimal giving the digits
/// shown.
/// </summary>
internal sealed class NumericSetting3
{
    [JsonPropertyName("type")]
    public string TypeName { get; set; }
    public double currentvalue { get; set; }
    public double defaultvalue { get; set; }
    public double maxvalue { get; set; }
    public double minvalue { get; set; }
    public double maxalarmvalue { get; set; }
    public double minalarmvalue { get; set; }
    public double stepvalue { get; set; }
    public int @decimal { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    [JsonPropertyName("unit")]
    public string Unit { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}

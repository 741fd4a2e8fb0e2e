/*
 * Shapes System.Text.Json uses for three kinds of settings entries: an on/off switch, a bounded
 * number and a pick list. All three share type, tooltip, showname, visible and enable, and they
 * differ in the type of currentvalue and defaultvalue: bool, double or int. JSON names match the
 * property names, except that "type" and "unit" are mapped by JsonPropertyName.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

#nullable disable

internal sealed class SwitchItemData
{
  [JsonPropertyName("type")]
  public string ItemType { get; set; }

  public bool currentvalue { get; set; }

  public bool defaultvalue { get; set; }

  public string tooltip { get; set; }

  public string showname { get; set; }

  public bool visible { get; set; }

  public bool enable { get; set; }
}

internal sealed class NumericItemData
{
  [JsonPropertyName("type")]
  public string ItemType { get; set; }

  public double currentvalue { get; set; }

  public double defaultvalue { get; set; }

  public double maxvalue { get; set; }

  public double minvalue { get; set; }

  public double maxalarmvalue { get; set; }

  public double minalarmvalue { get; set; }

  public double stepvalue { get; set; }

  /// <summary>
  /// The @ prefix lets the keyword decimal be the property name, so it binds to a JSON member named
  /// "decimal".
  /// </summary>
  public int @decimal { get; set; }

  public string tooltip { get; set; }

  public string showname { get; set; }

  [JsonPropertyName("unit")]
  public string Unit { get; set; }

  public bool visible { get; set; }

  public bool enable { get; set; }
}

internal sealed class ListItemData
{
  [JsonPropertyName("type")]
  public string ItemType { get; set; }

  public int currentvalue { get; set; }

  public int defaultvalue { get; set; }

  public string tooltip { get; set; }

  public string showname { get; set; }

  public bool visible { get; set; }

  public bool enable { get; set; }

  /// <summary>
  /// Both lists accept items of any JSON type; System.Text.Json reads each item into an object as a
  /// JsonElement.
  /// </summary>
  public List<object> showlist { get; set; }

  public List<object> valuelist { get; set; }
}

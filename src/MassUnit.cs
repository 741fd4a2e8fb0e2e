/*
 * Maps one integer-valued JSON parameter that offers a list of display entries and a matching list
 * of values.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

internal sealed class MassUnit
{
	[JsonPropertyName("type")]
	public string ParameterType { get; set; }

	public int currentvalue { get; set; }
	public int defaultvalue { get; set; }

	public string tooltip { get; set; }

	public string showname { get; set; }

	public bool visible { get; set; }

	public bool enable { get; set; }

	/// <summary>
	/// The showlist and valuelist entries are untyped objects, so each element is deserialized as a
	/// JSON element.
	/// </summary>
	public List<object> showlist { get; set; }
	public List<object> valuelist { get; set; }
}

/*
 * Describes an editable float property with an inclusive range. Validate parses the text and logs
 * and rejects anything that is not a number or is out of range. It writes the value through
 * reflection only when both checks pass, and FormatValue reads the value back for display.
 */
using System.Reflection;

internal sealed class BoundedFloatProperty : PropertyEditorBase
{
	public BoundedFloatProperty(string name, string description, float minValue, float maxValue, float step, string unit) : base(name, description)
	{
		MinValue = minValue;
		MaxValue = maxValue;
		Step = step;
		Unit = unit;
	}

	public float MinValue { get; set; }

	public float MaxValue { get; set; }

	public float Step { get; set; }

	public string Unit { get; set; }

	public override bool Validate(object target, PropertyInfo property, string text)
	{
		float value = 0f;
		if (!float.TryParse(text, out value))
		{
			AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032524686), DisplayName, text));
			return false;
		}

		// Both bounds are inclusive: with MinValue 0 and MaxValue 10, "10" is accepted, while
		// "10.5" is logged and rejected and the property keeps its old value.
		if (value < MinValue || value > MaxValue)
		{
			AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032524663), new object[] { DisplayName, text, MinValue, MaxValue }));
			return false;
		}

		property.SetValue(target, value);
		return true;
	}

	public override string FormatValue(object target, PropertyInfo property)
	{
		object value = property.GetValue(target);
		if (value == null)
		{
			return EncodedStringTable.LookupString(-2032524322);
		}

		return DisplayName + EncodedStringTable.LookupString(-2032523668) + ((float)value).ToString(EncodedStringTable.LookupString(-2032524594));
	}
}

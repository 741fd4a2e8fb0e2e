/*
 * Property editor for Guid values. It parses text into a Guid property through reflection and
 * formats the value back as DisplayName followed by a separator and the Guid text.
 */
using System;
using System.Reflection;

internal sealed class GuidPropertyEditor : PropertyEditorBase
{
	public GuidPropertyEditor(string name, string description) : base(name, description)
	{
	}

	public override bool TryParseValue(object target, PropertyInfo property, string text)
	{
		Guid result = Guid.Empty;
		// On failure the property keeps its old value, and the message is formatted with
		// DisplayName and the rejected text.
		if (!Guid.TryParse(text, out result))
		{
			AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032524601), DisplayName, text));
			return false;
		}
		property.SetValue(target, result);
		return true;
	}

	public override string FormatValue(object target, PropertyInfo property)
	{
		object value = property.GetValue(target);
		// A null value gets a fixed text instead of the DisplayName-prefixed form.
		if (value == null)
		{
			return EncodedStringTable.LookupString(-2032524322);
		}
		return DisplayName + EncodedStringTable.LookupString(-2032523668) + value.ToString();
	}
}

/*
 * Converts text to a Guid property value by reflection and formats it back. Matches parses with
 * Guid.TryParse; on failure it writes a formatted message to command output, returns false and
 * leaves the property unchanged; on success it assigns the parsed value.
 */
using System;
using System.Text;

internal sealed class GuidConverter : PropertyConverter
{
	public GuidConverter(string key, string value) : base(key, value)
	{
	}

	public override bool Matches(object target, System.Reflection.PropertyInfo property, string text)
	{
		System.Guid result = System.Guid.Empty;
		if (!System.Guid.TryParse(text, out result))
		{
			AppHost.WriteCommandOutput(string.Format(ResourceStrings.GetString(1582527313), PropertyName, text));
			return false;
		}
		property.SetValue(target, (object)result);
		return true;
	}

	public override string FormatValue(object target, System.Reflection.PropertyInfo property)
	{
		object value = property.GetValue(target);
		if (value == null)
		{
			return ResourceStrings.GetString(1582527041);
		}
		// Non-null values are prefixed with PropertyName and a separator string; null returns a fixed
		// string instead.
		return PropertyName + ResourceStrings.GetString(1582528055) + value.ToString();
	}
}

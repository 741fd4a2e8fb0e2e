/*
 * Reads and writes a boolean property from text.
 */
using System.Reflection;

internal sealed class PartOnlyAttribute : PropertyConverter
{
	public PartOnlyAttribute(string key, string value) : base(key, value)
	{
	}

	/// <summary>
	/// Only text accepted by bool.TryParse, such as "true" or "False", is stored; anything else
	/// reports the key and text and leaves the property unchanged.
	/// </summary>
	public override bool Matches(object target, PropertyInfo property, string text)
	{
		bool result = false;
		if (!bool.TryParse(text, out result))
		{
			AppHost.WriteCommandOutput(string.Format(ResourceStrings.GetString(1582526862), Key, text));
			return false;
		}
		property.SetValue(target, result);
		return true;
	}

	public override string FormatValue(object target, PropertyInfo property)
	{
		object value = property.GetValue(target);
		if (value == null)
		{
			return ResourceStrings.GetString(1582527041);
		}
		// A value of true gives Key, the separator and "True", which Matches can parse again.
		return Key + ResourceStrings.GetString(1582528055) + value.ToString();
	}
}

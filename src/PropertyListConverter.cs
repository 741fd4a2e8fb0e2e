/*
 * Parses command text into a list of Vector2 values for a reflected property and formats that
 * property back as text. Matches assigns the list only when every piece parses; otherwise it
 * writes a message with a format hint and returns false.
 */
using System.Collections.Generic;
using SkiaSharp;

internal sealed class PropertyListConverter : PropertyConverter
{
	public PropertyListConverter(string key, string value) : base(key, value)
	{
	}

	public override bool Matches(object target, System.Reflection.PropertyInfo property, string text)
	{
		// Empty pieces are dropped, so the text ";;" gives no parts at all.
		string[] parts = text.Split(PropertyConverter.PairSeparator, System.StringSplitOptions.RemoveEmptyEntries);
		// When there are no parts, the method reports an error instead of assigning an empty list.
		if (parts.Length == 0)
		{
			AppHost.WriteCommandOutput(string.Format(ResourceStrings.GetString(1582529730), PropertyName, text, GetFormatHint()));
			return false;
		}
		List<Vector2> list = new List<Vector2>();
		string[] array = parts;
		foreach (string input in array)
		{
			if (Vector2.TryParseVector(input, out var result))
			{
				list.Add(result);
				continue;
			}
			// The first piece that fails to parse stops the loop. Because the assignment comes
			// after the loop, the property keeps its old value.
			AppHost.WriteCommandOutput(string.Format(ResourceStrings.GetString(1582529869) + input + ResourceStrings.GetString(1582529598), PropertyName, text, GetFormatHint()));
			return false;
		}
		property.SetValue(target, list);
		return true;
	}

	private string GetFormatHint()
	{
		return string.Format(ResourceStrings.GetString(1582529846), PropertyConverter.ValueSeparator, PropertyConverter.PairSeparator);
	}

	/// <summary>
	/// When the property is set, the result is its name plus the format hint rather than the stored
	/// points.
	/// </summary>
	public override string FormatValue(object target, System.Reflection.PropertyInfo property)
	{
		if (property.GetValue(target) == null)
		{
			return ResourceStrings.GetString(1582527041);
		}
		return PropertyName + ResourceStrings.GetString(1582528055) + GetFormatHint();
	}
}

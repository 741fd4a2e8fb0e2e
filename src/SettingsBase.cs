using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal partial class SettingsBase
{
	public virtual bool ValidateAttributes(string[] a)
	{
		PropertyInfo[] properties = GetType().GetProperties();
		foreach (PropertyInfo propertyInfo in properties)
		{
			IEnumerable<Attribute> customAttributes = propertyInfo.GetCustomAttributes();
			if (customAttributes == null || customAttributes.Count() <= 0)
			{
				continue;
			}
			// Only the first attribute is used, and it must be a PropertyConverter or the cast
			// throws.
			PropertyConverter converter = (PropertyConverter)customAttributes.First();
			string[] array = a;
			// Entries are checked only inside the property loop. If no property has attributes,
			// malformed entries pass and the method returns true.
			for (int j = 0; j < array.Length; j++)
			{
				string text = array[j];
				if (!text.Contains(ResourceStrings.GetString(1582528055)))
				{
					AppHost.WriteCommandOutput(ResourceStrings.GetString(1582528047) + text);
					return false;
				}
				// Empty parts are dropped, so "key=" yields one part and "a=b=c" yields three, and
				// both are rejected.
				string[] array2 = text.Split('=', StringSplitOptions.RemoveEmptyEntries);
				if (array2.Length != 2)
				{
					AppHost.WriteCommandOutput(ResourceStrings.GetString(1582528207) + text);
					return false;
				}
				// Keys match case-insensitively. An entry whose key matches no converter is
				// ignored.
				if (array2[0].ToLower().Equals(converter.Key.ToLower()) && !converter.Matches(this, propertyInfo, array2[1]))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Reads the console arguments into the tagged properties (ValidateAttributes).
	/// </summary>
	public bool Parse(params string[] args)
	{
		return ValidateAttributes(args);
	}

	/// <summary>
	/// The usage text of the console command (DescribeAttributes).
	/// </summary>
	public string GetUsage()
	{
		return DescribeAttributes();
	}

	public string DescribeAttributes()
	{
		string text = "";
		PropertyInfo[] properties = GetType().GetProperties();
		IEnumerable<Attribute> customAttributes;
		foreach (PropertyInfo propertyInfo in properties)
		{
			customAttributes = propertyInfo.GetCustomAttributes();
			if (customAttributes != null && customAttributes.Count() > 0)
			{
				PropertyConverter converter = (PropertyConverter)customAttributes.First();
				text = text + converter.FormatValue(this, propertyInfo) + ResourceStrings.GetString(1582503020);
			}
		}
		// Drops the final character, which is the separator appended after the last value.
		return StringUtils.RemoveLastChars(text, 1);
	}

	public void ApplyConfig(IDisplaySettings a)
	{
	}
}
